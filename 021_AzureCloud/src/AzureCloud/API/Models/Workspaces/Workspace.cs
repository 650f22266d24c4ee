/*
 * Data item describing a workspace resource: its identity, location, kind, tags and system
 * metadata, plus a nested Properties block for application group references and display details.
 */
using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models.Workspaces
{
    public class Workspace : AzureBaseDataItem, IIdentifiable
    {
        public Workspace()
        {
        }
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Id { get; set; }
        public string location { get; set; }
        public string name { get; set; }
        public string kind { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Tags are typed as object, so their shape is left to whatever fills this item.
        /// </summary>
        public object tags { get; set; }
        public Properties properties { get; set; }
        public AzureSystemData systemData { get; set; }

        public class Properties
        {
            public Properties()
            {
            }
            public string[] applicationGroupReferences { get; set; }
            public string description { get; set; }
            public string friendlyName { get; set; }
            public string objectId { get; set; }
        }
    }
}
