// Stand-in for Xamarin.Forms.Platform.Android, written for this project: Forms.Init with a
// Device.PlatformServices stand-in (one UI thread, RuntimePlatform "Android"), the activity that
// loads the Application, and the platform that creates the exported renderer of each element on the
// app's pages, tells the screen (PageServer) which web views are shown, and shows dialogs and the
// side menu there.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Xamarin.Forms.Internals;

// The app's shell is a MasterDetailPage (obsolete in Xamarin.Forms 5, still served).
#pragma warning disable CS0618

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        /// <summary>
        /// Starts Xamarin.Forms on this device: the UI thread's platform services, the phone idiom,
        /// the system resources, the [assembly: ExportRenderer] and [assembly: Dependency] lists of
        /// the loaded assemblies, the app's data folder (SpecialFolder.Personal, $HOME/Documents) and
        /// the phone's locale.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            // The phone's locale: dates and amounts are written as on a US phone.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
            Device.PlatformServices = new PlatformServices();
            // Always the phone idiom here; Xamarin.Forms on Android chooses Tablet or Phone from
            // the screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary here; Xamarin.Forms on Android fills it with the
                // Device.Styles text styles, so pages that use those styles find none in this
                // stub.
                return new ResourceDictionary();
            }
        }

        sealed class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !MainLooper.IsCurrent;

            /// <summary>
            /// Always light here, unlike Xamarin.Forms on Android, which follows the phone's
            /// night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new LooperTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            /// <summary>Android's text sizes in dp.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro:
                        return 10;
                    case NamedSize.Small:
                    case NamedSize.Caption:
                        return 12;
                    case NamedSize.Medium:
                        return 16;
                    case NamedSize.Large:
                        return 20;
                    case NamedSize.Title:
                        return 24;
                    case NamedSize.Subtitle:
                        return 16;
                    case NamedSize.Header:
                        return 14;
                    default:
                        return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default here; Xamarin.Forms on Android returns Android's
            /// system colors for the NamedPlatformColor names.
            /// </summary>
            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return http.GetStreamAsync(uri, cancellationToken);
            }

            /// <summary>
            /// Throws here, where Xamarin.Forms on Android returns the app's isolated storage, so
            /// any caller of it fails in this stub.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                throw new NotSupportedException("This device stand-in has no isolated storage.");
            }

            /// <summary>What a phone would open in another app is printed.</summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("OPEN " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                bool running = true;
                Timer timer = null;
                timer = new Timer(_ => MainLooper.Post(() =>
                {
                    if (running && !callback())
                    {
                        running = false;
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
                System.Environment.Exit(0);
            }

            /// <summary>Nothing is laid out natively here: the page is drawn by the browser.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(Size.Zero);
            }
        }

        sealed class LooperTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                // Ticks every 16 ms from a thread-pool timer that posts to the UI thread;
                // Xamarin.Forms on Android ticks with the display's animation frames instead.
                timer = new Timer(_ => MainLooper.Post(() => SendSignals(-1)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        internal ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    internal interface IRenderer
    {
        Java.Lang.Object NativeView { get; }

        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : IRenderer where TView : View where TNativeView : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored here; in Xamarin.Forms the renderer is itself an Android view
        /// built on that context.
        /// </summary>
        protected ViewRenderer(Context context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        Java.Lang.Object IRenderer.NativeView => Control;

        /// <summary>
        /// Only stores the control here; Xamarin.Forms also adds it to the renderer's own view as
        /// its child.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void IRenderer.SetElement(VisualElement element)
        {
            TView old = Element;
            if (old != null)
            {
                old.PropertyChanged -= ForwardPropertyChanged;
            }
            Element = (TView)element;
            if (Element != null)
            {
                Element.PropertyChanged += ForwardPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        void ForwardPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Shows the application's pages on the screen (PageServer, started here); App.OnStart runs
        /// once OnCreate has returned.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            PageServer.Start();
            Application.Current = application;
            Platform.Load(application);
            MainLooper.Post(application.SendStart);
        }
    }

    /// <summary>An alert or action sheet the app shows; the browser shows it over the page.</summary>
    public sealed class PageDialog
    {
        static readonly List<PageDialog> open = new List<PageDialog>();
        static int ids;

        readonly Action<string> answer;

        PageDialog(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Id = Interlocked.Increment(ref ids);
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToArray();
            this.answer = answer;
        }

        /// <summary>The dialog on top: the first one shown that is not answered yet.</summary>
        public static PageDialog Current
        {
            get
            {
                lock (open)
                {
                    return open.FirstOrDefault();
                }
            }
        }

        public int Id { get; }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons { get; }

        /// <summary>Presses the button: the app's awaited DisplayAlert or DisplayActionSheet returns.</summary>
        public void Press(string button)
        {
            if (!Buttons.Contains(button))
            {
                throw new ArgumentException("The dialog has no button " + button + ".");
            }
            lock (open)
            {
                if (!open.Remove(this))
                {
                    return;
                }
            }
            PageServer.Changed();
            MainLooper.Post(() => answer(button));
        }

        internal static void Answer(int id, string button)
        {
            PageDialog dialog = Current;
            if (dialog?.Id == id)
            {
                dialog.Press(button);
            }
        }

        internal static void Show(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            lock (open)
            {
                open.Add(new PageDialog(title, message, buttons, answer));
            }
            PageServer.Changed();
        }

        internal object State()
        {
            return new { id = Id, title = Title, message = Message, buttons = Buttons };
        }
    }

    /// <summary>
    /// Keeps one renderer for each element of the app's pages that has an exported renderer, as
    /// Xamarin.Forms.Platform.Android does, and tells the screen what the shown page is.
    /// </summary>
    internal static class Platform
    {
        static readonly Dictionary<VisualElement, IRenderer> renderers = new Dictionary<VisualElement, IRenderer>();
        static Application app;
        static Page shownMainPage;
        static int refreshPosted;
        static MasterDetailPage menuPage;
        static ListView menuList;

        static readonly object subscriber = new object();

        /// <summary>Page.DisplayAlert and DisplayActionSheet send these messages to the platform.</summary>
        static Platform()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                PageDialog.Show(a.Title, a.Message, new[] { a.Accept, a.Cancel }, button => a.SetResult(button == a.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
                PageDialog.Show(a.Title, null, new[] { a.Destruction }.Concat(a.Buttons).Append(a.Cancel), a.SetResult));
        }

        /// <summary>The side menu of the shown page for the browser, or null when it has none.</summary>
        public static object Menu { get; private set; }

        public static void Load(Application application)
        {
            app = application;
            app.DescendantAdded += (sender, e) => RequestRefresh();
            app.DescendantRemoved += (sender, e) => RequestRefresh();
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    RequestRefresh();
                }
            };
            RequestRefresh();
        }

        /// <summary>"open" or "close" the side menu, or tap its row with that index.</summary>
        public static void MenuCommand(string command)
        {
            MainLooper.Post(() =>
            {
                if (menuPage == null)
                {
                    return;
                }
                if (command == "open" || command == "close")
                {
                    menuPage.IsPresented = command == "open";
                    return;
                }
                int row = int.Parse(command);
                Cell cell = menuList.TemplatedItems[row];
                if (cell.IsEnabled)
                {
                    menuList.NotifyRowTapped(row, cell);
                }
            });
        }

        /// <summary>Changes come in bursts (a page and its content): one refresh after them.</summary>
        static void RequestRefresh()
        {
            if (Interlocked.Exchange(ref refreshPosted, 1) == 0)
            {
                MainLooper.Post(Refresh);
            }
        }

        static void Refresh()
        {
            refreshPosted = 0;
            Page main = app.MainPage;
            if (main != shownMainPage)
            {
                shownMainPage?.SendDisappearing();
                shownMainPage = main;
                main?.SendAppearing();
            }

            List<VisualElement> onPages = main == null ? new List<VisualElement>()
                : new[] { main }.Concat(main.Descendants()).OfType<VisualElement>().ToList();
            foreach (VisualElement element in onPages)
            {
                // As when a platform renderer is attached: a page's pending alerts are sent now.
                element.IsPlatformEnabled = true;
            }
            // Elements with no registered IRenderer handler get no renderer and are not drawn
            // natively here, whereas Xamarin.Forms on Android gives every visual element a
            // renderer.
            var present = new HashSet<VisualElement>(onPages.Where(e => RendererType(e) != null));
            foreach (VisualElement gone in renderers.Keys.Where(e => !present.Contains(e)).ToList())
            {
                renderers[gone].SetElement(null);
                renderers.Remove(gone);
            }
            foreach (VisualElement added in present.Where(e => !renderers.ContainsKey(e)).ToList())
            {
                var renderer = (IRenderer)Activator.CreateInstance(RendererType(added), Forms.Context);
                renderers[added] = renderer;
                renderer.SetElement(added);
            }

            List<Element> visible = main == null ? new List<Element>() : Shown(main).ToList();
            ShowMenu(visible.OfType<MasterDetailPage>().FirstOrDefault());
            PageServer.Show(visible.OfType<VisualElement>().Where(renderers.ContainsKey)
                .Select(e => renderers[e].NativeView).OfType<global::Android.Webkit.WebView>().ToArray());
        }

        static Type RendererType(VisualElement element)
        {
            Type type = Registrar.Registered.GetHandlerTypeForObject(element);
            return type != null && typeof(IRenderer).IsAssignableFrom(type) ? type : null;
        }

        /// <summary>The elements on screen: a navigation page's top page, a master-detail page's detail
        /// (and its master while presented), and everything inside them.</summary>
        static IEnumerable<Element> Shown(Element element)
        {
            yield return element;
            IEnumerable<Element> children;
            if (element is NavigationPage navigation)
            {
                children = new[] { navigation.CurrentPage };
            }
            else if (element is MasterDetailPage masterDetail)
            {
                children = masterDetail.IsPresented ? new[] { masterDetail.Master, masterDetail.Detail } : new[] { masterDetail.Detail };
            }
            else
            {
                children = element.LogicalChildren;
            }
            foreach (Element child in children.Where(c => c != null))
            {
                foreach (Element shown in Shown(child))
                {
                    yield return shown;
                }
            }
        }

        static void ShowMenu(MasterDetailPage page)
        {
            if (page != menuPage)
            {
                if (menuPage != null)
                {
                    menuPage.PropertyChanged -= MenuPageChanged;
                }
                if (page != null)
                {
                    page.PropertyChanged += MenuPageChanged;
                }
                menuPage = page;
            }
            menuList = page?.Master?.Descendants().OfType<ListView>().FirstOrDefault();
            Menu = menuList == null ? null : new
            {
                open = page.IsPresented,
                items = menuList.TemplatedItems.Select(c => new { title = (c as TextCell)?.Text, enabled = c.IsEnabled }).ToArray()
            };
        }

        /// <summary>Opening the side menu shows its master page (Appearing), closing hides it.</summary>
        static void MenuPageChanged(object sender, PropertyChangedEventArgs e)
        {
            var page = (MasterDetailPage)sender;
            if (e.PropertyName == nameof(MasterDetailPage.IsPresented))
            {
                if (page.IsPresented)
                {
                    page.Master.SendAppearing();
                }
                else
                {
                    page.Master.SendDisappearing();
                }
                RequestRefresh();
            }
        }
    }
}
