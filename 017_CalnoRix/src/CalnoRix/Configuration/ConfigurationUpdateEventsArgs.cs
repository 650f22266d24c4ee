using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// The element updates of one configuration change, which listeners query by category.
    /// </summary>
    public class ConfigurationUpdateEventsArgs : EventArgs
    {
        public List<ConfigurationElementUpdateEventArgs> ElementUpdates { get; } = new List<ConfigurationElementUpdateEventArgs>();

        /// <summary>
        /// The updates that resolve unique conflicts found after the change.
        /// </summary>
        public List<ConfigurationElementUpdateEventArgs> UniqueConflictUpdateRequests { get; private set; } = new List<ConfigurationElementUpdateEventArgs>();

        public object AsyncState { get; set; }

        public void Fill(IEnumerable<ConfigurationElementUpdateEventArgs> updates)
        {
            ElementUpdates.AddRange(updates);
        }

        public void SetUnqiueConflictUpdateRequests(List<ConfigurationElementUpdateEventArgs> updates)
        {
            UniqueConflictUpdateRequests = updates ?? new List<ConfigurationElementUpdateEventArgs>();
        }

        public bool HasCategotyUpdates(string category)
        {
            return ElementUpdates.Any(u => string.Equals(u.Category, category, StringComparison.OrdinalIgnoreCase));
        }

        public List<ConfigurationElementUpdateEventArgs> GetCategoryUpdates(string category)
        {
            return ElementUpdates.Where(u => string.Equals(u.Category, category, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
