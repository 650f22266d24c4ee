using System;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    #region ActionPropertyBag Class
    /// <summary>
    /// A generic dictionary that contains and manages action properties
    /// </summary>
public partial class ActionPropertyBag : CalnoRix.Collections.sxSerializedDictionary<string, ActionProperty>
{
        /// <summary>
        /// Adds or edits a property from the dictionary
        /// </summary>
        /// <param name="property">The property to add or edit</param>
        public void AddOrEdit(ActionProperty property)
        {
            // Keys are always the lower-cased property name, so lookups are case-insensitive only
            // when callers lower-case too, as the methods here do.
            if (this.ContainsKey(property.Name.ToLower()))
            {
                // Replaces the whole property object rather than copying its value, so the last
                // added instance wins.
                this[property.Name.ToLower()] = property;
            }
            else
            {
                this.Add(property.Name.ToLower(), property);
            }
        }

        /// <summary>
        /// Clones the current ActionPropertyBag
        /// </summary>
        public ActionPropertyBag Clone()
        {
            ActionPropertyBag Result = new ActionPropertyBag();

            foreach (ActionProperty actionProperty in this.Values)
            {
                // Each property is cloned, so editing the copy leaves this bag untouched.
                Result.AddOrEdit(actionProperty.Clone());
            }

            return Result;
        }

        /// <summary>
        /// Merges two ActionPropertyBags
        /// </summary>
        /// <param name="actionPropertyBag">The actionPropertyBag to merge with this</param>
        public ActionPropertyBag Merge(ActionPropertyBag actionPropertyBag)
        {
            // Existing entries in this bag take priority; only names missing here are taken from
            // the other bag, by reference, not cloned.
            foreach (ActionProperty item in actionPropertyBag.Values)
            {
                if (false == this.ContainsKey(item.Name.ToLower()))
                {
                    this.AddOrEdit(item);
                }
            }

            // Returns this same instance, modified in place, to allow chaining.
            return this;
        }

        /// <summary>
        /// Tries to set the value of an ActionProperty in the dictionary
        /// </summary>
        /// <param name="sName">The name of the ActionProperty</param>
        /// <param name="value">The value to set</param>
        /// <returns>True if the value was set successfully, false otherwise</returns>
        public bool TrySetValue(string sName, object value)
        {
            ActionProperty result;

            // A name not present returns false and adds nothing.
            if (this.TryGetValue(sName.ToLower(), out result))
            {
                result.SetValue(value);
                return true;
            }

            return false;
        }
    }
    #endregion
}
