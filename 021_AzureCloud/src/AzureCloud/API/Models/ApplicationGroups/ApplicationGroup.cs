/*
 * Holds one application group record as a plain property bag with no logic of its own. It carries
 * the group's identity, location and tags, a nested Properties object with the group's settings,
 * and system metadata. It also keeps the subscription and resource group names beside them, and
 * every value is assigned from outside.
 */
using AzureCloud.API.Models.AzureApplications;
using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models.ApplicationGroups
{
    public class ApplicationGroup : AzureBaseDataItem, IIdentifiable
    {
        public ApplicationGroup()
        { }

        public string Id { get; set; }

        public string location { get; set; }

        public string name { get; set; }

        public string Type { get; set; }

        public Guid DataCollectorGeneratedGUID { get; set; }

        public object tags { get; set; }

        public string ResourceGroupName { get; set; }

        public string SubscriptionName { get; set; }

        public Properties properties { get; set; }

        public AzureSystemData systemData { get; set; }

        public class Properties
        {
            public Properties()
            { }

            public ApplicationGroupType applicationGroupType { get; set; }

            public string description { get; set; }

            public string friendlyName { get; set; }

            /// <summary>
            /// Both ARM paths are plain strings; nothing here checks that they point to an existing
            /// host pool or workspace.
            /// </summary>
            public string hostPoolArmPath { get; set; }
            public string workspaceArmPath { get; set; }

            public bool cloudPcResource { get; set; }

            public string objectId { get; set; }
        }
    }
}
