/*
 * Describes changes to one table preset: the columns added, each with its position, and the names
 * of the columns removed. GetKey joins the table and preset names in the same way PresetModel
 * does. Equality treats the added columns as a set and the removed columns as an unordered list.
 * The hash uses only the two names, so two equal instances always produce the same hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Presets.PresetChanges;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.Presets
{
    public class PresetChangesModel : ICoreKeyedModel, IEquatable<PresetChangesModel>
    {
        private readonly string _tableName;
        private readonly string _presetName;
        private readonly IReadOnlyCollection<AddedColumnModel> _addedColumns;
        private readonly IReadOnlyCollection<string> _removedColumns;

        /// <summary>
        /// When Newtonsoft.Json deserializes this type, it uses this constructor and matches JSON
        /// properties to the parameter names; both collections are stored as passed.
        /// </summary>
        [JsonConstructor]
        public PresetChangesModel(string tableName, string presetName, IReadOnlyCollection<AddedColumnModel> addedColumns, IReadOnlyCollection<string> removedColumns)
        {
            _tableName = tableName;
            _presetName = presetName;
            _addedColumns = addedColumns;
            _removedColumns = removedColumns;
        }

        public static int ConfigurationVersion => 9;

        public string TableName => _tableName;

        public string PresetName => _presetName;

        public IReadOnlyCollection<AddedColumnModel> AddedColumns => _addedColumns;

        public IReadOnlyCollection<string> RemovedColumns => _removedColumns;
        
        /// <summary>
        /// The key joins the table name and preset name with a hyphen; for example, table "Users"
        /// and preset "Default" give "Users-Default".
        /// </summary>
        public string GetKey() => $"{_tableName}-{_presetName}"; 
        
        public bool Equals(PresetChangesModel other)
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
                   !_addedColumns.Except(other.AddedColumns).Any() &&
                   !other.AddedColumns.Except(_addedColumns).Any() &&
                   _removedColumns.OrderBy(p => p).SequenceEqual(other.RemovedColumns.OrderBy(p => p));
        }

        public override bool Equals(object obj)
        {
            if (obj is PresetChangesModel p)
            {
                return Equals(p);
            }

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses only the names, which agrees with Equals, since instances that
                // compare equal always share both names.
                return ((_tableName != null ? _tableName.GetHashCode() : 0) * 397) ^ (_presetName != null ? _presetName.GetHashCode() : 0);
            }
        }
    }
}
