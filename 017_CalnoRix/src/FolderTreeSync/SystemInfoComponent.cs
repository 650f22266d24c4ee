/*
 * Keeps a single system-info record in the core configuration service that carries the public
 * configuration's revision. Validation compares the held record's revision with the current one
 * and submits a fresh record when they differ and the current revision is at least 2. Legacy reads
 * build the record from the current revision, while legacy writes throw NotSupportedException.
 */
namespace FolderTreeSync
{
    using ZalriVio.ConfigurationModels.Models.SystemInfo;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Manages the ZalriVio <see cref="SystemInfoModel" />
    /// </summary>
    class SystemInfoComponent : SingleObjectComponent<SystemInfoModel>, ISystemInfoComponent
    {
        /// <summary>
        /// Container for name and priority of the model that represented by this component.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor {ModelName = "system-info", Priority = IndexSequence.MinIndex};

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="publicConfiguration">PublicConfiguration instance</param>
        /// <param name="legacyConfigurationAdapter">Legacy configuration service client</param>
        /// <param name="coreConfigurationClient">Core configuration service client</param>
        /// <param name="jsonSerializer">Configuration json seriallizer</param>
        public SystemInfoComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) :
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        { }

        /// <inheritdoc />
        public override long MinSupportedRevision => 2;
        /// <inheritdoc />
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <inheritdoc />
        public override int ConfigurationVersion => SystemInfoModel.ConfigurationVersion;

        /// <inheritdoc />
        protected override SystemInfoModel GetDefaultCoreObject()
        {
            // A null default leaves Object empty after activation, so the first validation sees a
            // null revision and submits a record if the current revision is supported.
            return null;
        }

        /// <inheritdoc />
        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // With no held record this is null, and the lifted comparison treats null as different
            // from any revision; for example, null against 5 takes the submit path.
            var receivedRevision = Object?.Revision;
            if (receivedRevision != PublicConfigurationInterface.Revision)
            {
                // Revisions below MinSupportedRevision (2) are never submitted: with revision 1
                // the method just returns a completed task.
                if (PublicConfigurationInterface.Revision >= MinSupportedRevision)
                {
                    // In non-legacy mode SubmitChanges sends this as an update changeset measured
                    // against the current Object.
                    return SubmitChanges(new SystemInfoModel(PublicConfigurationInterface.Revision), OperationDescriptorForValidateConfiguration);
                }
            }

            // Returns an already-completed task when nothing needs submitting.
            return Task.FromResult(0);
        }

        /// <inheritdoc />
        protected override void FillLegacyConfigurationFromCoreObject(SystemInfoModel model)
        {
            throw new NotSupportedException("This component works only with Core configuration service.");
        }

        /// <inheritdoc />
        protected override SystemInfoModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The record is built from PublicConfigurationInterface's current revision, not from
            // the passed configuration.
            return new SystemInfoModel(PublicConfigurationInterface.Revision);
        }

        /// <inheritdoc />
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // An empty category list means ApplyLegacyConfiguration's Any check is never true, so
            // legacy updates never replace the held record.
            return new string[] {};
        }

        /// <inheritdoc />
        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            throw new NotSupportedException("This component works only with Core configuration service.");
        }
    }
}
