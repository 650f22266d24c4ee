/*
 * Holds one application record as a plain property bag with no logic of its own. It keeps
 * identity, location and system metadata, plus the names of the subscription, resource group,
 * workspace, host pool and application group the application sits under. A nested Properties
 * object carries launch settings, file path, icon data and MSIX package identifiers, and all
 * values are assigned from outside.
 */
using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models.AzureApplications
{
    public class AzureApplication : AzureBaseDataItem, IIdentifiable
    {
        public AzureApplication()
        { }

        public Guid DataCollectorGeneratedGUID { get; set; }

        public string Id { get; set; }

        public string name { get; set; }

        public string Type { get; set; }

        public string HostPoolName { get; set; }

        public string Location { get; set; }

        public string SubscriptionName { get; set; }

        public string ResourceGroupName { get; set; }

        public string WorkspaceName { get; set; }

        /// <summary>
        /// The group is referenced only by ID and name strings; nothing here links them to an
        /// ApplicationGroup instance or checks that they agree.
        /// </summary>
        public string ApplicationGroupId { get; set; }

        public string ApplicationGroupName { get; set; }

        public Properties properties { get; set; }
        public AzureSystemData systemData { get; set; }

        public class Properties
        {
            public Properties()
            { }

            public string commandLineArguments { get; set; }

            public CommandLineSetting commandLineSetting { get; set; }

            public string description { get; set; }

            public string filePath { get; set; }

            public string friendlyName { get; set; }

            /// <summary>
            /// Icon data is kept in several forms (content, hash, index and path), and this class
            /// sets no rule on which of them are filled.
            /// </summary>
            public string iconContent { get; set; }

            public string iconHash { get; set; }

            public int iconIndex { get; set; }

            public string iconPath { get; set; }

            public bool showInPortal { get; set; }

            public ApplicationType applicationType { get; set; }

            public string msixPackageFamilyName { get; set; }

            public string msixPackageApplicationId { get; set; }

            public string objectId { get; set; }
        }
    }
}
