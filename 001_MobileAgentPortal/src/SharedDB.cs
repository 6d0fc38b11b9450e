/*
 * Declares an empty SharedDB class with a no-argument constructor, plus value holders for schema
 * metadata rows: tables, columns, primary key columns, collations, indexes and foreign keys. None
 * of these types has logic.
 */
using System;
using SQLite;

namespace MobileAgentPortal
{
    class SharedDB
    {
        public SharedDB()
        {

        }
    }



    /// <summary>
    /// SysTables, sysPrimryKey, sysTableIndexes and sysForeignKeySchema are structs, so assigning
    /// one copies its values.
    /// </summary>
    public struct SysTables
    {
        public String TABLE_CATALOG { get; set; }
        public String TABLE_SCHEMA { get; set; }
        public String TABLE_NAME { get; set; }
        public String TABLE_TYPE { get; set; }
    }

    public class sysTableSchema
    {
        public String COLUMN_NAME { get; set; }
        public String COLUMN_DEFAULT { get; set; }
        public String IS_NULLABLE { get; set; }
        public String DATA_TYPE { get; set; }
        /// <summary>
        /// IDENT and CSIZE are nullable, so a column row can leave identity and size unset.
        /// </summary>
        public bool? IDENT { get; set; }
        public int? CSIZE { get; set; }
        
    }

    public struct sysPrimryKey
    {
        public String COLUMN_NAME { get; set; }
    }

    public class sysTableCollations
    {
        public String name { get; set; }
        /// <summary>
        /// Held as raw bytes; nothing here interprets them.
        /// </summary>
        public Byte[] tds_collation { get; set; }

    }

    public struct sysTableIndexes
    {
        public String index_name { get; set; }
        public String index_description { get; set; }
        public String index_keys { get; set; }
    }

    public struct sysForeignKeySchema
    {
        public String ColumnName { get; set; }
        public String ForeignTableName { get; set; }
        public String ForeignColumnName { get; set; }
        public String DeleteRule { get; set; }
        public String IsNullable { get; set; }
       
    }

}
