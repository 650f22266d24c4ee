/*
 * Names a set of columns for one table and compares two presets by value. The key is the table
 * name and preset name joined by a hyphen. Equality ignores the order of the columns, and the hash
 * uses only the two names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.Presets
{
    public class PresetModel : ICoreKeyedModel, IEquatable<PresetModel>
    {
        private readonly string _tableName;
        private readonly string _presetName;
        private readonly IReadOnlyCollection<string> _columns;

        /// <summary>
        /// Newtonsoft.Json uses this constructor on deserialization, matching the "tableName",
        /// "presetName" and "columns" properties to its parameters.
        /// </summary>
        [JsonConstructor]
        public PresetModel(string tableName, string presetName, IReadOnlyCollection<string> columns)
        {
            _tableName = tableName;
            _presetName = presetName;
            _columns = columns;
        }

        public string TableName => _tableName;

        public string PresetName => _presetName;

        public IReadOnlyCollection<string> Columns => _columns;

        public string GetKey()
        {
            // For example, table "Orders" and preset "Compact" give the key "Orders-Compact".
            return $"{_tableName}-{_presetName}";
        }
        
        public bool Equals(PresetModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            return _tableName == other.TableName &&
                   _presetName == other.PresetName &&
                   Columns.OrderBy(p => p).SequenceEqual(other.Columns.OrderBy(p => p));
        }

        public override bool Equals(object obj)
        {
            if (obj is PresetModel p)
            {
                return Equals(p);
            }

            return false;
        }
        
        public override int GetHashCode()
        {
            // Columns are left out of the hash, so presets that differ only in their columns share
            // a hash, which is allowed because Equals still tells them apart.
            return ((_tableName != null ? _tableName.GetHashCode() : 0) * 397) ^ (_presetName != null ? _presetName.GetHashCode() : 0);
        }
    }
}
