/*
 * Gives the shared logger its Android file operations. Logs live in the app's personal folder,
 * reads and appends go straight to System.IO, and cleanup removes marked log files that are not on
 * a keep list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Xamarin.Forms;

namespace MobileAgentPortal.Droid
{
    public class DRABEVOLogger : AbstractDRABEVOLogger
    {
        protected override string getLibraryPath()
        {       
            // On Xamarin.Android, Personal resolves to the app's private files directory.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        protected override bool fileExists(string path)
        {
            return File.Exists(path);
        }

        protected override string fileReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        protected override void fileAppendAllText(string path, string contents)
        {
            File.AppendAllText(path, contents);
        }

        protected override void deleteLogFiles(string path, List<string> files2keep)
        {
            if (path != null)
            {
                string[] logFiles = Directory.GetFiles(path);

                foreach (string logFile in logFiles)
                {
                    // A null keep list deletes every marked file. Entries are compared to full
                    // paths as Directory.GetFiles returns them, so bare file names never match.
                    if (files2keep == null || !files2keep.Contains(logFile))
                    {
                        // Only paths containing this marker are removed, so other files in the
                        // folder survive.
                        if (logFile.Contains("_drabevoLog"))
                            File.Delete(logFile);
                    }
                }
            }
        }
    }
}
