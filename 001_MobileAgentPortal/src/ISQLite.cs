/*
 * Database contract: a connection, typed queries with or without parameters, creating and dropping
 * tables, inserting, updating and deleting rows, and replacing the whole file from bytes. It also
 * returns SQLite date and substring expressions as strings and saves and reloads a cache
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace MobileAgentPortal
{
    public interface ISQLite
    {
        object GetConnection();

        List<T> Execute<T>(String SQL, params object[] parameters) where T : new();

        List<T> Execute<T>(String SQL) where T : new();

        void DropTable<T>();

        void CreateTable<T>();

        void InsertAll<T>(List<T> list);

        void Delete<T>(object input);

        void Update(object input);

        int Insert(object input);

        void ReplaceDatabase(byte[] newDBFile);

        // SQLite 'Functions'
        string Functions_substring(string stringValue, int startIndex, int length);
        string Functions_Date();
        string Functions_DateTime();
        string Functions_Date(DateTime date);
        string Functions_DateTime(DateTime datetime);

        void SerializeAndSaveCacheddata(Dictionary<string, object> cachedData);

        Dictionary<string, object> DeserializeCachedData();

    }
}
