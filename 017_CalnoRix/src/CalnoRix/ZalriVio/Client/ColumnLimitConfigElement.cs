/*
 * Holds a numeric limit for one table column as a keyed configuration item, with a key that joins
 * the table and column names so a collection can find the limit for that column.
 */
using CalnoRix.Configuration;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ColumnLimitConfigElement : IKeyedItem
    {
        public ColumnLimitConfigElement() { }

        public ColumnLimitConfigElement(string tableName, string columnName, int limit)
        {
            TableName = tableName;
            ColumnName = columnName;
            Limit = limit;
            // Key is computed only here, so changing TableName or ColumnName afterwards leaves Key
            // unchanged.
            Key = GetColumnLimitKey(TableName, ColumnName);
        }

        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        public string Key { get; set; }

        [ConfigAttribute(NotNull = true)]
        public string TableName { get; set; }

        [ConfigAttribute(NotNull = true)]
        public string ColumnName { get; set; }

        [ConfigAttribute]
        public int Limit { get; set; }

        public string GetKey()
        {
            return Key;
        }

        public static string GetColumnLimitKey(string tableName, string columnName)
        {
            // For table "Orders" and column "Total" the key is "Orders|Total".
            return String.Format("{0}|{1}", tableName, columnName);
        }
    }
}
