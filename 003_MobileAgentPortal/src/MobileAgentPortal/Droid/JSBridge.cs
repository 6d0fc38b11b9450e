/*
 * Exposes invokeAction to the page's JavaScript and passes each string it gets to the element of
 * the renderer it was made for.
 */
using System;
using Android.Webkit;
using Java.Interop;

namespace MobileAgentPortal.Droid
{
    /// <summary>
    /// The page's jsBridge object: hands the page's JSON to the HybridWebView's action.
    /// </summary>
    public class JSBridge : Java.Lang.Object
    {
        /// <summary>
        /// Held weakly, so the bridge does not keep the renderer alive.
        /// </summary>
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        /// <summary>
        /// These attributes let page script call this method as invokeAction; Android makes such
        /// calls on a WebView thread, not the UI thread.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            HybridWebViewRenderer hybridRenderer;

            // If the renderer is collected or has no element, the call is dropped silently.
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer) && hybridRenderer.Element != null)
            {
                hybridRenderer.Element.InvokeAction(data);
            }
        }
    }
}
