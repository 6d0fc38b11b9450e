/*
 * Defines a Xamarin.Forms view whose state sits in two-way bindable properties: an address, page
 * HTML, print and email HTML, a byte array, several flags and a script string. The view also holds
 * two string callbacks. Code that has the view registers a callback, fires it through the matching
 * Invoke method with a string payload, and clears both callbacks with Cleanup. The Html getter
 * rewrites the stored markup on every read.
 */
using System;
using Xamarin.Forms;

namespace MobileAgentPortal
{
	public class HybridWebView : View
	{
		/// <summary>
		/// Each field holds a single callback, so registering again replaces the earlier one
		/// instead of adding to it.
		/// </summary>
		Action<string> action;
        Action<string> actLogin;
		/// <summary>
		/// Every property below is registered with BindingMode.TwoWay, so a bound source both
		/// pushes values to the view and receives values from it.
		/// </summary>
		public static readonly BindableProperty UriProperty = BindableProperty.Create<HybridWebView, string>(p => p.Uri, default(string), BindingMode.TwoWay);		
		public static readonly BindableProperty HtmlProperty = BindableProperty.Create<HybridWebView, string>(p => p.Html, default(string), BindingMode.TwoWay);
        public static readonly BindableProperty PrintHtmlProperty = BindableProperty.Create<HybridWebView, string>(p => p.PrintHtml, default(string), BindingMode.TwoWay);
		public static readonly BindableProperty BytesProperty = BindableProperty.Create<HybridWebView, byte[]>(p => p.Bytes, default (byte[]), BindingMode.TwoWay);
		public static readonly BindableProperty EmailProperty = BindableProperty.Create<HybridWebView, bool>(p => p.Email, default (bool), BindingMode.TwoWay);
		public static readonly BindableProperty EmailWithDocsProperty = BindableProperty.Create<HybridWebView, bool>(p => p.EmailWithDocs, default (bool), BindingMode.TwoWay);
		public static readonly BindableProperty EmailHtmlProperty = BindableProperty.Create<HybridWebView, string>(p => p.EmailHtml, default(string), BindingMode.TwoWay);
		public static readonly BindableProperty PrintProperty = BindableProperty.Create<HybridWebView, bool>(p => p.Print, default (bool), BindingMode.TwoWay);		
		public static readonly BindableProperty LoadPDFProperty = BindableProperty.Create("LoadPDFProperty", typeof(bool), typeof(HybridWebView), default(bool), BindingMode.TwoWay);
		public static readonly BindableProperty jscriptproperty = BindableProperty.Create("jscriptproperty", typeof(string), typeof(HybridWebView), default(string), BindingMode.TwoWay);

		public string Uri
		{
			get { return (string)GetValue(UriProperty); }
			set { SetValue(UriProperty, value); }
		}

		public string Html
		{
            // The stored string is never changed; each read returns a rewritten copy in which
            // page-script calls become fixed values. For example, isMobileDevice() becomes 1 == 1,
            // DisplayHOButton() becomes 'block', and the agentcode and recvdate variables are
            // assigned instead of output. Replace runs on the stored value, so read this only
            // after a non-null string has been set.
            get { return ((string)GetValue(HtmlProperty)).Replace("DisplayAgentCode()", "'none'").Replace("IsHomeOffice()", "''").Replace("GetAgentCode()", "''").Replace("$(\"#agtcode\").val(output);", "$(\"#agtcode\").val(agentcode);").Replace("GetRecvDate()", "''").Replace("$(\"#recvdate\").val(output);", "$(\"#recvdate\").val(recvdate);").Replace("type=\"date\"", "type=\"date\" class=\"date-format\"").Replace("DisplayHOButton()", "'block'").Replace("ProceedWOSTP()", "'none'").Replace("DisplayAgentCode()", "'none'").Replace("isMobileDevice()", "1 == 1"); }
            set { SetValue(HtmlProperty, value); }
		}

        public string PrintHtml
        {
            get { return (string)GetValue(PrintHtmlProperty); }
            set { SetValue(PrintHtmlProperty, value); }
        }

		public byte[] Bytes
		{
			get { return (byte[])GetValue(BytesProperty); }
			set { SetValue(BytesProperty, value); }
		}

		public bool Email
		{
			get { return (bool)GetValue(EmailProperty); }
			set { SetValue(EmailProperty, value); }
		}

		public bool EmailWithDocs
		{
			get { return (bool)GetValue(EmailWithDocsProperty); }
			set { SetValue(EmailWithDocsProperty, value); }
		}

		public string EmailHtml
		{
			get { return (string)GetValue(EmailHtmlProperty); }
			set { SetValue(EmailHtmlProperty, value); }
		}

		public bool Print
		{
			get { return (bool)GetValue(PrintProperty); }
			set { SetValue(PrintProperty, value); }
		}		

		public bool LoadPDF
		{
			get { return (bool)GetValue(LoadPDFProperty); }
			set { SetValue(LoadPDFProperty, value); }
		}

		public string jscript
		{
			get { return (string)GetValue(jscriptproperty); }
			set { SetValue(jscriptproperty, value); }
		}

		public void RegisterAction (Action<string> callback)
		{
			action = callback;
		}

		public void Cleanup ()
		{
			// Drops both callbacks so the view no longer references the code that registered them;
			// later Invoke calls then do nothing.
			action = null;
            actLogin = null;
		}

		public void InvokeAction (string data)
		{
			// Calls made before a callback is registered, after Cleanup, or with null data are
			// ignored.
			if (action == null || data == null) {
				return;
			}

			action.Invoke (data);
		}
        public void RegisterActLogin(Action<string> callback)
        {
            actLogin = callback;
        }

        public void InvokeActLogin(string data)
        {
            // Uses the same guard as InvokeAction, applied to the login callback.
            if (actLogin == null || data == null)
            {
                return;
            }

            actLogin.Invoke(data);
        }

    }
}
