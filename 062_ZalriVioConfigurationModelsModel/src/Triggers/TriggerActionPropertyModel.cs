/*
 * Holds one name/value pair belonging to a trigger action and compares by value. Both strings may
 * be null. Equality and hashing each treat a null string as a distinct value that matches only
 * another null.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// Contains a Trigger Action property
    /// </summary>
    public class TriggerActionPropertyModel : IEquatable<TriggerActionPropertyModel>
    {
        public TriggerActionPropertyModel(string value, string name)
        {
            Value = value;
            Name = name;
        }
        
        public string Value { get; set; }
        
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is TriggerActionPropertyModel objTriggerActionPropertyModel)
            {
                // Both comparisons are ordinal and case-sensitive, so "Mail" and "mail" are
                // different names.
                return Value == objTriggerActionPropertyModel.Value
                       && Name == objTriggerActionPropertyModel.Name;
            }
            
            return false;
        }

        public bool Equals(TriggerActionPropertyModel other)
        {
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A single unchecked expression seeds with a constant and folds in Value and then
                // Name, so swapping the two strings usually changes the hash.
                return (-1670801664 * -1521134295 + (Value != null ? Value.GetHashCode() : 0)) * -1521134295 + (Name != null ? Name.GetHashCode() : 0);
            }
        }
    }
}
