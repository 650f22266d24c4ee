/*
 * Holds one desktop record: its Id, name and Type, a collector-assigned Guid, and a nested
 * Properties object carrying the description, friendly name, icon content and icon hash, and an
 * object id.
 */
using System;

namespace AzureCloud.API.Models.AzureDesktops
{
    public class AzureDesktop : AzureBaseDataItem, IIdentifiable
    {

        public Guid DataCollectorGeneratedGUID { get; set; }

        public string Id { get; set; }
        public string name { get; set; }
        public string Type { get; set; }
        public Properties properties { get; set; }

        #region Type Definitions
        public class Properties
        {
            public string description { get; set; }
            public string friendlyName { get; set; }
            public string iconContent { get; set; }
            public string iconHash { get; set; }
            public string objectId { get; set; }
        }
        #endregion
    }
}
