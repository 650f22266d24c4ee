/*
 * Holds the single system-info model, identified by the name "system-info" with priority SYP.Z,
 * and works only through the core configuration service. On validation it compares the stored
 * model's revision with the public configuration's revision and submits a new model when they
 * differ and the revision is at least the minimum supported one. The legacy-mode writers throw
 * NotSupportedException, and the empty category list means legacy updates never reload the model.
 */
using ZalriVio.ConfigurationModels.Enums;
using ZalriVio.ConfigurationModels.Models.SystemInfo;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Logger;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace A
{
    internal class SystemInfoComponent : SingleObjectComponent<SystemInfoModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        public SystemInfoComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer) =>
            this._modelDescriptor = new ModelDescriptor
            {
                ModelName = "system-info",
                Priority = SYP.Z,
            };

        /// <summary>
        /// Public configuration revisions below 2 make ValidateConfiguration return without
        /// submitting anything.
        /// </summary>
        public override long MinSupportedRevision => 2;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => SystemInfoModel.ConfigurationVersion;

        /// <summary>
        /// With a null default, Object stays null after activation until an update arrives, so the
        /// first validation with a supported revision always submits.
        /// </summary>
        protected override SystemInfoModel GetDefaultCoreObject()
        {
            return null;
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Example: if Object is null and the revision is 5, the null-conditional gives null,
            // which is not equal to 5, and 5 is not below 2, so a new model with revision 5 is
            // submitted; if the revision is 1, nothing is submitted.
            if (Object?.Revision == PublicConfigurationInterface.Revision
                || PublicConfigurationInterface.Revision < MinSupportedRevision)
                return Task.FromResult(0);
            return SubmitChanges(new SystemInfoModel(PublicConfigurationInterface.Revision),
                OperationDescriptorForValidateConfiguration);
        }

        protected override void FillLegacyConfigurationFromCoreObject(SystemInfoModel model)
        {
            throw new NotSupportedException("This component works only with Core configuration service.");
        }

        /// <summary>
        /// The model is built from the public configuration interface's revision, not from the
        /// publicConfig argument.
        /// </summary>
        protected override SystemInfoModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return new SystemInfoModel(PublicConfigurationInterface.Revision);
        }

        /// <summary>
        /// An empty list makes the Any check in ApplyLegacyConfiguration false, so legacy category
        /// updates never replace the object.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new string[0];
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            throw new NotSupportedException("This component works only with Core configuration service.");
        }
    }
}
