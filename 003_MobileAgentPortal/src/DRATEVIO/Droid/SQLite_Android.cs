/*
 * Provides Android file access for the AbstractSQLite base class, mainly by resolving where each
 * database file lives. getConnectionString picks a bundled raw resource by _type and copies it
 * into the app's personal folder when the target file is missing, then returns that path. The
 * other overrides pass straight through to System.IO calls.
 */
using System;
using System.IO;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using MobileAgentPortal;
using Xamarin.Forms;

namespace DRATEVIO.Droid
{
    public class SQLite_Android : AbstractSQLite
    {
        public SQLite_Android(DBType type) : base(type)
        {

        }

		// Abstract Method Implementations
		protected override string getConnectionString()
		{
			string dbFileName = string.Empty;
			string fileName = string.Empty;

			var context = Xamarin.Forms.Forms.Context;
			var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
			var appVersion = info.VersionName;

			int resName = 0;
			if(_type == DBType.Configuration)
			{
				fileName = "prodcfg.db3";
				resName = Resource.Raw.prodcfg;
				// Only configuration databases carry the app version in their name, for example
				// version "1.2" gives "prodcfg1.2.db3". A version change therefore points at a new
				// missing file and triggers a fresh copy, while savedData.db3 keeps its fixed
				// name.
				dbFileName = fileName.Replace(".", appVersion + ".");
			}
			else
			{
				fileName = "savedData.db3";
				resName = Resource.Raw.saveddata;
				dbFileName = fileName;
			}

			string libraryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string path = System.IO.Path.Combine(libraryPath, dbFileName);

			Console.WriteLine(path);

			if(!System.IO.File.Exists(path))
			{
				// Remove old database files
				DirectoryInfo dir = new DirectoryInfo(libraryPath);
				// The pattern turns "prodcfg.db3" into "prodcfg*.db3", which removes copies named
				// for earlier versions before the new copy is written.
				foreach(var file in dir.EnumerateFiles(fileName.Replace(".", "*.")))
				{
					file.Delete();
				}

				Stream readStream = Xamarin.Forms.Forms.Context.Resources.OpenRawResource(resName);
				FileStream writeStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);

				ReadWriteStream(readStream, writeStream);
			}
			return path;

		}

		protected override void consoleWriteLine(string value)
		{
			Console.WriteLine(value);
		}

		protected override void fileCopy(string srcFilename, string destFilename)
		{
			System.IO.File.Copy(srcFilename, destFilename, true);
		}

		protected override bool fileExists(string path)
		{
			return System.IO.File.Exists(path);
		}

		protected override string fileReadAllText(string path)
		{
			return System.IO.File.ReadAllText(path);
		}

		protected override void fileWriteAllBytes(string path, byte[] bytes)
		{
			System.IO.File.WriteAllBytes(path, bytes);
		}

		protected override void fileWriteAllText(string path, string contents)
		{
			System.IO.File.WriteAllText(path, contents);
		}

		protected override string getLibraryPath()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
		}

		// Private Helper Methods
		private void ReadWriteStream(Stream readStream, Stream writeStream)
		{
			int Length = 256;
			Byte[] buffer = new Byte[Length];
			// Copies in 256-byte chunks until Read returns 0 at end of stream, then closes both
			// streams, so the caller must not reuse them.
			int bytesRead = readStream.Read(buffer, 0, Length);
			// write the required bytes
			while (bytesRead > 0)
			{
				writeStream.Write(buffer, 0, bytesRead);
				bytesRead = readStream.Read(buffer, 0, Length);
			}
			readStream.Close();
			writeStream.Close();
		}
    }
}
