/*
 * Gives the TableOrderComparer base a fixed rank for each XenDesktop table name, for the record
 * event type passed to the constructor.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal class XenDesktopEventMapping : TableOrderComparer
    {
        #region Constructor
        public XenDesktopEventMapping(PRINENOR.Package.RecordEventType eventType) : base(eventType) { }
        #endregion

        #region CreateTableOrder
        /// <summary>
        /// Ranks run from the site at 0 up to application instances at 6. A new dictionary is built
        /// on every call, and any table not listed here has no entry.
        /// </summary>
        protected override Dictionary<string, int> CreateTableOrder()
        {
            return new Dictionary<string, int>
                       {
                           { "XD_Site", 0 },
                           { "XD_DeliveryGroups", 1 },
                           { "XD_Brokers", 2 },
                           { "XD_VDA", 3 },
                           { "XD_Sessions", 4 },
                           { "XD_Applications", 5 },
                           { "XD_Application_Instances", 6 },
                       };
        }
        #endregion
    }
}
