/*
 * Holds the limit set for one column of one table, where a Limit of -1 means no limit. Code
 * outside the class cannot change an item: WithLimit returns a copy built by Clone that carries
 * the new limit. Equals compares the table, column and limit with case-sensitive string
 * comparison, and GetHashCode mixes the same three values.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration
{
    /// <summary>
    /// Represents an item of column configuration.
    /// </summary>
    public class ColumnsLimitConfigurationItemModel : ICoreKeyedModel, IEquatable<ColumnsLimitConfigurationItemModel>
    {
        private readonly string tableName;
        private string columnName;
        private int limit;

        public ColumnsLimitConfigurationItemModel(string tableName, string columnName, int limit)
        {
            this.tableName = tableName;
            this.ColumnName = columnName;
            this.Limit = limit;
        }
        
        /// <summary>
        /// This version relates to the loaded version in case this model is missing changes, all we need to do is to increase this version and set the default
        /// </summary>
        public static int ConfigurationVersion { get; } = 0;

        public string TableName => tableName;

        public string ColumnName { get => columnName; private set => columnName = value; }
        
        /// <summary>
        /// -1 = no limit, 0-N values are the actual limit
        /// </summary>
        public int Limit { get => limit; private set => limit = value; }
        
        /// <summary>
        /// Limit is left out of the key, so copies made by WithLimit keep the same key. Table
        /// "Orders" and column "Notes" give "Orders|Notes".
        /// </summary>
        public string GetKey() => TableName + "|" + ColumnName;

        public bool Equals(ColumnsLimitConfigurationItemModel other)
        {
            if (other == null)
                return false;

            return this.TableName == other.TableName && this.ColumnName == other.ColumnName &&
                   this.Limit == other.Limit;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ColumnsLimitConfigurationItemModel);
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running value and adds one field's hash, in table, column,
            // limit order. A null name hashes to 0.
            var hashCode = 1747568628;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TableName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ColumnName);
            hashCode = hashCode * -1521134295 + Limit.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// For an item with a limit of 100, WithLimit(-1) returns a new item with no limit and the
        /// same key, and the original keeps 100.
        /// </summary>
        public ColumnsLimitConfigurationItemModel WithLimit(int limit) => CloneWith(p => p.Limit = limit);

        private ColumnsLimitConfigurationItemModel CloneWith(Action<ColumnsLimitConfigurationItemModel> modification)
        {
            var clone = Clone();
            modification(clone);
            return clone;
        }

        private ColumnsLimitConfigurationItemModel Clone() => new ColumnsLimitConfigurationItemModel(TableName, ColumnName, Limit);
    }
}
