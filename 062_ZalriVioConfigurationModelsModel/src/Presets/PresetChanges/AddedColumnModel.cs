/*
 * Pairs a column name with a position and compares them by value. Equals and GetHashCode both use
 * the name and the index, so LINQ set operations such as Except in PresetChangesModel can match
 * two separate instances that hold the same values.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.Presets.PresetChanges
{
    public class AddedColumnModel : IEquatable<AddedColumnModel>
    {
        private readonly string _name;
        private readonly int _index;
        
        public AddedColumnModel(string name, int index)
        {
            _name = name;
            _index = index;
        }

        public string Name => _name;
        
        public int Index => _index;
        
        public bool Equals(AddedColumnModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The == operator on strings is ordinal and case-sensitive, so "Name" and "name"
            // differ; two null names compare equal.
            return _name == other.Name &&
                   _index == other.Index;
        }

        public override bool Equals(object obj)
        {
            if (obj is AddedColumnModel p)
            {
                return Equals(p);
            }

            return false;
        }
        
        public override int GetHashCode()
        {
            unchecked
            {
                // A null name contributes 0, so the hash is just the index's hash; for a null name
                // with index 3, the result is 0 ^ 3 = 3.
                return ((_name != null ? _name.GetHashCode() : 0) * 397) ^ _index.GetHashCode();
            }
        }
    }
}
