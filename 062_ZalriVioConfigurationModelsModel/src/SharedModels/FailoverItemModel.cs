using System;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    /// <summary>
    /// UI model for Hypervisor's fail over controller
    /// </summary>
    public class FailoverItemModel
    {
        /// <summary>
        /// DNS name
        /// </summary>
        public String Dns { get; }

        /// <summary>
        /// Whether this item is used
        /// </summary>
        public Boolean IsUse { get; }

        /// <summary>
        /// Order of this item
        /// </summary>
        public int Order { get; }

        /// <summary>
        /// Stores values as given with no checks; a null or empty DNS name and duplicate or
        /// negative orders are accepted.
        /// </summary>
        public FailoverItemModel(string dns, Boolean isUse, int order)
        {
            Dns = dns;
            IsUse = isUse;
            Order = order;
        }
    }
}
