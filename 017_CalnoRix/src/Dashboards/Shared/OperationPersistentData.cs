using System.Collections.Generic;

namespace Dashboards.Shared
{
    /// <summary>
    /// The shared values of a dashboard operation as its handlers receive them.
    /// </summary>
    public class OperationPersistentData
    {
        public Dictionary<string, object> OperationData { get; set; }

        /// <summary>
        /// Gets a shared value by name, or null when the operation has none.
        /// </summary>
        public object GetSharedData(string key)
        {
            object value = null;
            if (OperationData != null)
            {
                OperationData.TryGetValue(key, out value);
            }

            return value;
        }
    }
}
