// Stand-in for Mono.Android, written for this project: the Android types and members that the
// Android project (003) calls, doing on this machine what a phone would do.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        internal File(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}

namespace Java.Interop
{
    /// <summary>Names the Java method a C# method is exported as (the name a page's script calls).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        /// <summary>The shared storage: the folder sdcard in the app's home folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                return new Java.IO.File(Directory.CreateDirectory(Path.Combine(home, "sdcard")).FullName);
            }
        }
    }

    /// <summary>
    /// The app's one UI thread. Work posted here runs in order; await continuations started on it
    /// come back to it, as they do on Android's main looper.
    /// </summary>
    internal static class MainLooper
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = StartThread();

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public static void Run(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
            Post(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            done.Task.GetAwaiter().GetResult();
        }

        static Thread StartThread()
        {
            var t = new Thread(Loop) { Name = "main", IsBackground = true };
            t.Start();
            return t;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Unhandled exception on the UI thread: " + e);
                }
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLooper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Run(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>The resource ids in Resource are final here: nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class
        {
            return (TResult)(object)instance;
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        /// <summary>This app's package: its version is APP_VERSION, else "1.0".</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = System.Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0"
            };
        }
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        public int HeightPixels { get; } = 1920;

        public int WidthPixels { get; } = 1080;

        public float Density { get; } = 2.625f;
    }

    public class Resources
    {
        /// <summary>
        /// The app's raw resources, Resources/raw of the Android project: ANDROID_RAW, else
        /// Resources/raw beside the program (the Android project copies it to its output).
        /// </summary>
        public static string RawFolder { get; set; } = global::System.Environment.GetEnvironmentVariable("ANDROID_RAW")
            ?? Path.Combine(AppContext.BaseDirectory, "Resources", "raw");

        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// Opens the raw resource whose id the app's Resource.Raw class gives: the file of RawFolder
        /// with that field's name (the extension does not count, as on Android).
        /// </summary>
        public Stream OpenRawResource(int id)
        {
            FieldInfo field = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
                .Where(t => t.Name == "Raw" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
            if (field == null)
            {
                throw new FileNotFoundException("No raw resource has the id 0x" + id.ToString("x") + ".");
            }
            string file = Directory.EnumerateFiles(RawFolder)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == field.Name);
            if (file == null)
            {
                throw new FileNotFoundException("No raw resource " + field.Name + " in " + RawFolder + ".");
            }
            return File.OpenRead(file);
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string PrintService = "print";

        public string PackageName => "com.drabevo.mobileagentportal";

        public PackageManager PackageManager { get; } = new PackageManager();

        public Resources Resources { get; } = new Resources();

        /// <summary>The services asked for: the window manager and the printer; others are null.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case "window":
                    return new WindowManager();
                case PrintService:
                    return new Android.Print.PrintManager();
                default:
                    return null;
            }
        }

        sealed class WindowManager : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }
}

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Launches the app as Android does: creates the activity on the UI thread and calls its
        /// OnCreate there; returns when OnCreate has returned (its exception is rethrown here).
        /// </summary>
        public static T Launch<T>() where T : Activity, new()
        {
            T activity = null;
            MainLooper.Run(() =>
            {
                activity = new T();
                activity.OnCreate(null);
            });
            return activity;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android.Views
{
    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    /// <summary>The phone is held upright.</summary>
    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }
}

// Namespaces that 003 names in using lines only: one type each so that those lines compile.
namespace Android.Widget
{
    public class Toast
    {
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
    }
}

namespace Android.Graphics.Pdf
{
    public class PdfRenderer
    {
    }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
    }
}

namespace Android.Print
{
    public class PrintAttributes
    {
    }

    public class PrintDocumentAdapter : Java.Lang.Object
    {
        internal PrintDocumentAdapter(string html)
        {
            Html = html;
        }

        internal string Html { get; }
    }

    /// <summary>The printer: a print job is kept as an HTML file in the shared storage and printed.</summary>
    public class PrintManager : Java.Lang.Object
    {
        public void Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            string file = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, printJobName + ".html");
            File.WriteAllText(file, documentAdapter.Html);
            Console.WriteLine("PRINT " + printJobName + " " + file);
        }
    }
}
