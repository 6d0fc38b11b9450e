// The device runner, written for this project: does what Android does when the app is launched
// (creates MobileAgentPortal.Droid.MainActivity and calls its OnCreate on the UI thread), keeps the
// app running and prints the address where its screen is shown.
using System;
using System.IO;
using System.Threading;

namespace DeviceRunner
{
    public static class Program
    {
        /// <summary>
        /// APP_DATA_DIR, if set, becomes HOME: the app keeps its data in $HOME/Documents
        /// (SpecialFolder.Personal) and its shared storage in $HOME/sdcard.
        /// </summary>
        public static void Main()
        {
            string data = Environment.GetEnvironmentVariable("APP_DATA_DIR");
            if (!string.IsNullOrEmpty(data))
            {
                Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(data).FullName);
            }
            Android.App.Activity.Launch<MobileAgentPortal.Droid.MainActivity>();
            Console.WriteLine("Open " + Android.Webkit.WebView.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
