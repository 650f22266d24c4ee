/*
 * Answers the configuration-service contract locally, without contacting any server. Upgrade hands
 * back the request's configuration marked Offline. Status and pending-update queries report
 * nothing to do, and ApplyChanges reports every submitted element change as successful. Calls for
 * a latest version or a version upgrade throw ServiceUnavailableException. All methods except
 * QueryAsyncProgress are virtual, so a subclass can replace single answers.
 */
using System;

namespace CalnoRix.Configuration.Services
{
    public class OfflineConfigurationServiceBase : CalnoRix.Configuration.Communicaton.IConfigurationService
    {
        public virtual ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            ConfigurationPublishResult toReturn = new ConfigurationPublishResult();
            toReturn.ConfigurationObject = request.ConfigurationObject;
            toReturn.ConfigurationObject.Status = ConfigurationVersionStatus.Offline;
            // Compression runs after the status is set, so the compressed result carries the
            // Offline status.
            toReturn.Compress();
            return toReturn;
        }

        public virtual Communicaton.ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            throw new Exceptions.ServiceUnavailableException();
        }

        public virtual Communicaton.ConfigurationUpgradeResponse
            UpgrateConfigurationVersion(Communicaton.ConfigurationUpgradeRequest request)
        {
            throw new Exceptions.ServiceUnavailableException();
        }

        public virtual PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            // Reports no follow-up work and echoes the caller's revision and client version, so
            // the answer matches the state the caller already has.
            return new PendingUpdatesStatus()
            {
                FollowUpMethod =  SyncMethod.None,
                HasFollowUpOperation = false,
                Revision = version.Revision,
                ModelsStatus = new Communicaton.Models.InstanceStatus()
                {
                    All = new Communicaton.Models.ModelSyncStatus()
                    {
                        Method = SyncMethod.None,
                        Model = version.ClientVersion
                    }
                }
            };
        }

        public virtual ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            // Returns the caller's descriptor with empty element and model change lists.
            ConfigurationUpdate toReturn = new ConfigurationUpdate();
            ApplyOfflineDescriptor(version, toReturn);
            toReturn.ElementUpdates = new ElementsUpdateCollection();
            toReturn.Updates = new Communicaton.Models.InstanceChanges()
            {
                Models = new Communicaton.Models.ModelChanges[0]
            };

            return toReturn;
        }

        public virtual ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            ConfigurationCheckInResponse toReturn = new ConfigurationCheckInResponse();
            ApplyOfflineDescriptor(changes, toReturn);
            toReturn.ElementUpdates = new ElementsUpdateCollection();
            // Decompressed before ElementUpdates is read. A null list produces an empty response
            // list.
            changes.Decompress();
            if (changes.ElementUpdates != null)
            {
                foreach (ConfigurationElementUpdate elementUpdate in changes.ElementUpdates)
                {
                    ConfigurationElementUpdate responseUpdate = new ConfigurationElementUpdate();
                    responseUpdate.ElementPath = elementUpdate.ElementPath;
                    responseUpdate.UpdateType = elementUpdate.UpdateType;
                    responseUpdate.UpdateSource = UpdateSource.Response;
                    responseUpdate.RequestElementGuid = elementUpdate.RequestElementGuid;
                    responseUpdate.RequestElementHash = elementUpdate.RequestElementHash;
                    if (elementUpdate.Element != null)
                    {
                        // The echoed element is copied without children and its Version set to 0.
                        // Path, update type, request GUID and hash are copied across, which lets
                        // the caller pair each response with its request.
                        responseUpdate.Element = elementUpdate.Element.CloneWithoutChildren();
                        responseUpdate.Element.Version = 0;
                    }
                    responseUpdate.Status = UpdateStatus.Success;
                    toReturn.ElementUpdates.Add(responseUpdate);
                }
            }
            
            return toReturn;
        }

        /// <summary>
        /// Copies the request's version fields into the response, then marks it Offline unless its
        /// status is still the enum's default value, which is left as it is.
        /// </summary>
        private void ApplyOfflineDescriptor(ConfigurationVersionDescriptor version, ConfigurationVersionDescriptor descriptor)
        {
            descriptor.UpdateVersionDescriptor(version);
            if (descriptor.Status != default(ConfigurationVersionStatus))
            {
                descriptor.Status = ConfigurationVersionStatus.Offline;
            }
        }

        /// <summary>
        /// Reports 100 percent at once for the named instance, since nothing here runs in the
        /// background.
        /// </summary>
        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest request)
        {
            return new QueryAsyncProgressResponse()
            {
                AsyncActionInfo = new AsyncActionInfo()
                {
                    InstanceName = request.InstanceName,
                    Progress = 100
                }
            };
        }        
    }

    public class OfflineConfigurationService : OfflineConfigurationServiceBase
    {
        public OfflineConfigurationService()
        {

        }
    }
    
}
