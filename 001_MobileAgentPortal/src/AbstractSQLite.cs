/*
 * Gives the app one shared sqlite-net connection, opened on first use from the path the platform
 * returns, and runs the queries and table calls below under a single lock so threads take turns on
 * it. ReplaceDatabase closes and drops that connection under the same lock before writing the new
 * bytes, so the next call opens the replaced file. The Functions_ methods only return SQLite
 * expression text for callers to put into their own SQL. A JSON file in the library folder keeps a
 * dictionary of cached data between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SQLite;

namespace MobileAgentPortal
{
    /// <summary>
    /// ISQLite over sqlite-net: one connection to the database file that the platform names.
    /// The platform supplies the file's path and the file access.
    /// </summary>
    public abstract class AbstractSQLite : ISQLite
    {
        /// <summary>
        /// Name of the JSON file in the library folder that SerializeAndSaveCacheddata writes and
        /// DeserializeCachedData reads.
        /// </summary>
        private const string CACHED_DATA_FILENAME = "cachedData.json";

        protected DBType _type;
        /// <summary>
        /// Null until first use and again after ReplaceDatabase; it is read and set only while
        /// locker is held.
        /// </summary>
        private SQLiteConnection _connection;
        /// <summary>
        /// One lock guards both opening the connection and each call made on it below; C# locks are
        /// reentrant, so methods already holding it can still read Connection.
        /// </summary>
        private readonly object locker = new object();

        protected AbstractSQLite(DBType type)
        {
            _type = type;
        }

        protected abstract string getConnectionString();
        protected abstract void consoleWriteLine(string value);
        protected abstract void fileCopy(string srcFilename, string destFilename);
        protected abstract bool fileExists(string path);
        protected abstract string fileReadAllText(string path);
        protected abstract void fileWriteAllBytes(string path, byte[] bytes);
        protected abstract void fileWriteAllText(string path, string contents);
        protected abstract string getLibraryPath();

        private SQLiteConnection Connection
        {
            get
            {
                // Opening inside the lock keeps two threads from each creating a connection on
                // first use.
                lock (locker)
                {
                    if (_connection == null)
                        _connection = new SQLiteConnection(getConnectionString());
                    return _connection;
                }
            }
        }

        /// <summary>
        /// Returned as object; whatever the caller then does with it runs outside locker.
        /// </summary>
        public object GetConnection()
        {
            return Connection;
        }

        public List<T> Execute<T>(String SQL, params object[] parameters) where T : new()
        {
            lock (locker)
            {
                // A null parameter array becomes an empty one, so Query runs the SQL with no
                // bindings.
                return Connection.Query<T>(SQL, parameters ?? new object[0]);
            }
        }

        public List<T> Execute<T>(String SQL) where T : new()
        {
            return Execute<T>(SQL, new object[0]);
        }

        public void DropTable<T>()
        {
            lock (locker)
            {
                // The table name comes from sqlite-net's mapping of T, so it follows a Table
                // attribute on the type if there is one; IF EXISTS turns dropping a missing table
                // into a no-op.
                Connection.Execute("DROP TABLE IF EXISTS [" + Connection.GetMapping(typeof(T)).TableName + "]");
            }
        }

        public void CreateTable<T>()
        {
            lock (locker)
            {
                Connection.CreateTable(typeof(T));
            }
        }

        public void InsertAll<T>(List<T> list)
        {
            lock (locker)
            {
                Connection.InsertAll(list, typeof(T));
            }
        }

        public void Delete<T>(object input)
        {
            lock (locker)
            {
                // The mapping of T decides which table and primary key the delete uses, whatever
                // the runtime type of input is.
                Connection.Delete(input, Connection.GetMapping(typeof(T)));
            }
        }

        public void Update(object input)
        {
            lock (locker)
            {
                Connection.Update(input);
            }
        }

        public int Insert(object input)
        {
            lock (locker)
            {
                return Connection.Insert(input);
            }
        }

        /// <summary>
        /// Closes the connection, writes the new file over the database and opens it again on
        /// the next call.
        /// </summary>
        public void ReplaceDatabase(byte[] newDBFile)
        {
            lock (locker)
            {
                // The connection string doubles as the file path here, so it has to be the plain
                // path of the database file.
                string path = getConnectionString();
                // Closing first releases the file before it is overwritten; clearing the field
                // makes the Connection property open the new file on the next call.
                if (_connection != null)
                {
                    _connection.Close();
                    _connection = null;
                }
                fileWriteAllBytes(path, newDBFile);
                consoleWriteLine("Database replaced: " + path);
            }
        }

        public string Functions_substring(string stringValue, int startIndex, int length)
        {
            // Example: ("name", 1, 3) gives substr(name, 1, 3); stringValue goes in as written, so
            // it can be a column name or a quoted literal, and SQLite counts startIndex from 1.
            return "substr(" + stringValue + ", " + startIndex + ", " + length + ")";
        }

        public string Functions_Date()
        {
            // SQLite evaluates this when the query runs, giving the device's local date rather
            // than the UTC date.
            return "date('now', 'localtime')";
        }

        public string Functions_DateTime()
        {
            return "datetime('now', 'localtime')";
        }

        public string Functions_Date(DateTime date)
        {
            // Only the day is kept, written as yyyy-MM-dd; any time of day on the argument is
            // dropped.
            return "date('" + date.ToString("yyyy-MM-dd") + "')";
        }

        public string Functions_DateTime(DateTime datetime)
        {
            return "datetime('" + datetime.ToString("yyyy-MM-dd HH:mm:ss") + "')";
        }

        public void SerializeAndSaveCacheddata(Dictionary<string, object> cachedData)
        {
            fileWriteAllText(Path.Combine(getLibraryPath(), CACHED_DATA_FILENAME), JsonConvert.SerializeObject(cachedData));
        }

        public Dictionary<string, object> DeserializeCachedData()
        {
            string path = Path.Combine(getLibraryPath(), CACHED_DATA_FILENAME);
            // With no file yet, an empty dictionary is returned, so the first run starts with no
            // cached data.
            return fileExists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(fileReadAllText(path)) : new Dictionary<string, object>();
        }
    }
}
