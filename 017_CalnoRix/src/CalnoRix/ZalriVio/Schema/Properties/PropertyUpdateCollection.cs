using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// The updates a record data carries, in the order they were added. A name is looked up by
    /// its first update.
    /// </summary>
    [CollectionDataContract]
    public class PropertyUpdateCollection : Collection<PropertyUpdate>
    {
        public PropertyUpdate GetProperty(string propertyName)
        {
            return this.FirstOrDefault(u => u != null && u.PropertyName == propertyName);
        }

        /// <summary>
        /// The named update, as GetProperty finds it; null when there is none.
        /// </summary>
        public PropertyUpdate this[string propertyName] => GetProperty(propertyName);

        public bool ContainsProperty(string propertyName)
        {
            return GetProperty(propertyName) != null;
        }

        /// <summary>
        /// The value of the named update; null when there is none.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            var update = GetProperty(propertyName);
            return update == null ? null : update.Value;
        }

        /// <summary>
        /// Removes every update of that update's name.
        /// </summary>
        public void RemovePropertyUpdate(PropertyUpdate update)
        {
            if (update != null)
            {
                RemovePropertyUpdate(update.PropertyName);
            }
        }

        /// <summary>
        /// Removes every update of that name.
        /// </summary>
        public void RemovePropertyUpdate(string propertyName)
        {
            foreach (var item in this.Where(u => u != null && u.PropertyName == propertyName).ToList())
            {
                Remove(item);
            }
        }
    }
}
