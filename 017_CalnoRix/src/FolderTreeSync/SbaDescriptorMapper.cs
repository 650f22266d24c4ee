/*
 * Copies a script-based action model (SbaModel) and its nested descriptor models onto the client
 * store's configuration types, field by field. CopyProperties is the public entry: it sets the
 * item's ids, checksum and content type, then passes the nested descriptor to
 * ModelExtensions.UpdateOrCreate with a CopyFromModel overload as the copy step. Each overload
 * repeats that pattern for its own children, so control descends from item to descriptor, then to
 * icon, sharing and execution, then to default computer parameters. Keyed collections (allowed
 * entity types, arguments) go through ChangesetMerger.SyncFromDictionary instead, and nullable
 * Guids become strings through ToStringOrNull.
 */
using System;
using System.Linq;

using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.Sba;

using CalnoRix.ZalriVio.Client.Business;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store.Domain;

namespace FolderTreeSync
{
    using CalnoRix.ZalriVio;

    /// <summary>
    /// Extension host for CopyProperties; every other member is a private helper reached from it
    /// through method-group or lambda arguments.
    /// </summary>
    internal static class SbaDescriptorMapper
    {
        /// <summary>
        /// Writes the model onto an existing target in place, so the target must not be null, and
        /// sbaModel is dereferenced on the first statement.
        /// </summary>
        public static void CopyProperties(this SBAConfigurationItem targetSbaConfigurationItem, SbaModel sbaModel)
        {
            // Ids are stored on the target as the text returned by ToString.
            targetSbaConfigurationItem.SBAVersionId = sbaModel.VersionId.ToString();
            targetSbaConfigurationItem.SBARootId = sbaModel.RootId.ToString();
            targetSbaConfigurationItem.CheckSum = sbaModel.CheckSum;
            targetSbaConfigurationItem.eContentType = sbaModel.ContentType;

            // The current SBADescriptor is passed in and whatever UpdateOrCreate returns is
            // assigned back, so the property can end up holding a different instance; overload
            // resolution picks the CopyFromModel that takes SBADescriptor and SbaDescriptorModel.
            targetSbaConfigurationItem.SBADescriptor = ModelExtensions.UpdateOrCreate(targetSbaConfigurationItem.SBADescriptor, sbaModel.Descriptor, CopyFromModel);
        }

        /// <summary>
        /// Copies every scalar descriptor field, then handles the three nested descriptors the same
        /// way the item's descriptor was handled.
        /// </summary>
        private static void CopyFromModel(SBADescriptor targetSbaDescriptor, SbaDescriptorModel sbaDescriptorModel)
        {
            targetSbaDescriptor.SBAId = sbaDescriptorModel.Id.ToString();
            targetSbaDescriptor.RootSBAId = sbaDescriptorModel.RootId.ToString();
            // StoreId goes through ToStringOrNull, so a missing store id becomes null on the
            // target rather than text.
            targetSbaDescriptor.StoreId = ToStringOrNull(sbaDescriptorModel.StoreId);
            targetSbaDescriptor.SQN = sbaDescriptorModel.Sqn;
            targetSbaDescriptor.Name = sbaDescriptorModel.Name;
            targetSbaDescriptor.Description = sbaDescriptorModel.Description;
            targetSbaDescriptor.Category = sbaDescriptorModel.Category;
            targetSbaDescriptor.Version = sbaDescriptorModel.Version;
            targetSbaDescriptor.DateCreated = sbaDescriptorModel.DateCreated;
            targetSbaDescriptor.DateModified = sbaDescriptorModel.DateModified;
            targetSbaDescriptor.DatePublished = sbaDescriptorModel.DatePublished;
            targetSbaDescriptor.LastEditorName = sbaDescriptorModel.LastEditorName;
            targetSbaDescriptor.CreatorName = sbaDescriptorModel.CreatorName;
            targetSbaDescriptor.eStatus = sbaDescriptorModel.Status;
            targetSbaDescriptor.CheckSum = sbaDescriptorModel.CheckSum;
            targetSbaDescriptor.DenyCommunityShare = sbaDescriptorModel.DenyCommunityShare;

            // Icon, sharing and execution descriptors each go through UpdateOrCreate with the
            // overload whose parameter types match them.
            targetSbaDescriptor.Icon = ModelExtensions.UpdateOrCreate(targetSbaDescriptor.Icon, sbaDescriptorModel.Icon, CopyFromModel);
            targetSbaDescriptor.ShareDescriptor = ModelExtensions.UpdateOrCreate(targetSbaDescriptor.ShareDescriptor, sbaDescriptorModel.ShareDescriptor, CopyFromModel);
            targetSbaDescriptor.ExecutionDescriptor = ModelExtensions.UpdateOrCreate(targetSbaDescriptor.ExecutionDescriptor, sbaDescriptorModel.ExecutionDescriptor, CopyFromModel);
            targetSbaDescriptor.IsVersionAudited = sbaDescriptorModel.IsVersionAudited;
        }

        private static void CopyFromModel(CalnoRix.Configuration.Lib.Icons.IconDescriptor targetIconDescriptor, IconDescriptorModel iconDescriptorModel)
        {
            targetIconDescriptor.IconType = iconDescriptorModel.IconType;
            targetIconDescriptor.IconData = iconDescriptorModel.IconData;
        }

        private static void CopyFromModel(SBASharingDescriptor targetSbaSharingDescriptor, SbaSharingDescriptorModel sbaSharingDescriptorModel)
        {
            targetSbaSharingDescriptor.Author = sbaSharingDescriptorModel.Author;
            targetSbaSharingDescriptor.Tags = sbaSharingDescriptorModel.Tags;
            targetSbaSharingDescriptor.Credits = sbaSharingDescriptorModel.Credits;
            targetSbaSharingDescriptor.AllowExposeEmail = sbaSharingDescriptorModel.AllowExposeEmail;
            targetSbaSharingDescriptor.ContactEmail = sbaSharingDescriptorModel.ContactEmail;
            targetSbaSharingDescriptor.Notes = sbaSharingDescriptorModel.Notes;
            targetSbaSharingDescriptor.DownloadCount = sbaSharingDescriptorModel.DownloadCount;
        }

        /// <summary>
        /// The two keyed collections are merged by ChangesetMerger.SyncFromDictionary, using a
        /// dictionary built from the model's list.
        /// </summary>
        private static void CopyFromModel(SBAExecutionDescriptor targetSbaExecutionDescriptor, SbaExecutionDescriptorModel sbaExecutionDescriptor)
        {
            targetSbaExecutionDescriptor.AllowedEntitiesEx = sbaExecutionDescriptor.AllowedEntities;
            // Allowed entity types are keyed by ToEntityTypeKey; a null model list passes a null
            // dictionary because of ?., and a repeated key makes ToDictionary throw
            // ArgumentException, failing the whole copy. The lambda ignores the key and forwards
            // to the eEntityType overload.
            targetSbaExecutionDescriptor.AllowedEntityTypes = ChangesetMerger.SyncFromDictionary(targetSbaExecutionDescriptor.AllowedEntityTypes, 
                sbaExecutionDescriptor.AllowedEntityTypes?.ToDictionary(eEntityType => eEntityType.ToEntityTypeKey()),
                (sbaAllowedEntityType, key, eEntityType) => CopyFromModel(sbaAllowedEntityType, eEntityType));

            targetSbaExecutionDescriptor.AtomicEntityEx = sbaExecutionDescriptor.AtomicEntity;
            targetSbaExecutionDescriptor.ScriptData = sbaExecutionDescriptor.ScriptData;
            targetSbaExecutionDescriptor.IsCompressed = sbaExecutionDescriptor.IsCompressed;
            targetSbaExecutionDescriptor.Interactive = sbaExecutionDescriptor.Interactive;
            targetSbaExecutionDescriptor.eAlternativeCredentialsType = sbaExecutionDescriptor.AlternativeCredentialsType;
            targetSbaExecutionDescriptor.Timeout = sbaExecutionDescriptor.Timeout;
            targetSbaExecutionDescriptor.eScriptType = sbaExecutionDescriptor.ScriptType;
            targetSbaExecutionDescriptor.eTimeoutPolicy = sbaExecutionDescriptor.TimeoutPolicy;
            targetSbaExecutionDescriptor.eConcurrencyMode = sbaExecutionDescriptor.ConcurrencyMode;
            targetSbaExecutionDescriptor.eExecutionContext = sbaExecutionDescriptor.ExecutionContext;
            // Arguments are keyed by ArgumentId with the model itself as the value; as above, a
            // null list yields a null dictionary and a repeated ArgumentId makes ToDictionary
            // throw.
            targetSbaExecutionDescriptor.Arguments = ChangesetMerger.SyncFromDictionary(targetSbaExecutionDescriptor.Arguments, sbaExecutionDescriptor.Arguments?.ToDictionary(x => x.ArgumentId, x => x),
                (sbaArgumentDescriptor, key, sbaArgumentDescriptorModel) => CopyFromModel(sbaArgumentDescriptor, sbaArgumentDescriptorModel));
            targetSbaExecutionDescriptor.InstructionsExecutionOnComputer = sbaExecutionDescriptor.InstructionsExecutionOnComputer;
            targetSbaExecutionDescriptor.SupressOutputDialog = sbaExecutionDescriptor.SuppressOutputDialog;
            targetSbaExecutionDescriptor.UseSdk = sbaExecutionDescriptor.UseSdk;
            targetSbaExecutionDescriptor.DefaultSharedCredGuid = sbaExecutionDescriptor.DefaultSharedCredentialsGuid;
            // Default computer parameters follow the same UpdateOrCreate pattern and land in the
            // DefaultComputerParams overload.
            targetSbaExecutionDescriptor.DefaultComputerParams = ModelExtensions.UpdateOrCreate(targetSbaExecutionDescriptor.DefaultComputerParams, sbaExecutionDescriptor.DefaultComputerParameters, CopyFromModel);
        }

        /// <summary>
        /// Adapter for the allowed-entity-type lambda; the entity type is the only target field it
        /// sets.
        /// </summary>
        static void CopyFromModel(SBAAllowedEntityType target, eEntityType allowedEntityType)
        {
            target.eEntityType = allowedEntityType;
        }

        /// <summary>
        /// ArgumentId is written onto the target here as well, in addition to having served as the
        /// dictionary key.
        /// </summary>
        private static void CopyFromModel(SBAArgumentDescriptor targetSbaArgumentDescriptor, SbaArgumentDescriptorModel sbaArgumentDescriptorModel)
        {
            targetSbaArgumentDescriptor.ArgumentId = sbaArgumentDescriptorModel.ArgumentId;
            targetSbaArgumentDescriptor.eArgumentType = sbaArgumentDescriptorModel.ArgumentType;
            targetSbaArgumentDescriptor.Name = sbaArgumentDescriptorModel.Name;
            targetSbaArgumentDescriptor.DefaultValue = sbaArgumentDescriptorModel.DefaultValue;
            targetSbaArgumentDescriptor.ArgumentNumber = sbaArgumentDescriptorModel.ArgumentNumber;
            targetSbaArgumentDescriptor.ArgumentName = sbaArgumentDescriptorModel.ArgumentName;
            targetSbaArgumentDescriptor.eEmptyBehavior = sbaArgumentDescriptorModel.EmptyBehavior;
            targetSbaArgumentDescriptor.ValidationString = sbaArgumentDescriptorModel.ValidationString;
            targetSbaArgumentDescriptor.ValidationError = sbaArgumentDescriptorModel.ValidationError;
            targetSbaArgumentDescriptor.MaskTypedCharacters = sbaArgumentDescriptorModel.MaskTypedCharacters;
            targetSbaArgumentDescriptor.EntityType = sbaArgumentDescriptorModel.EntityType;
            targetSbaArgumentDescriptor.SharedCredentialsId = sbaArgumentDescriptorModel.SharedCredentialsId;
        }

        private static void CopyFromModel(DefaultComputerParams targetSbaDefaultComputerParameters, SbaDefaultComputerParametersModel sbaDefaultComputerParameters)
        {
            targetSbaDefaultComputerParameters.FQDN = sbaDefaultComputerParameters.Fqdn;
            // A missing ComputerGuid leaves the target's ComputerGuid null rather than an empty
            // string.
            targetSbaDefaultComputerParameters.ComputerGuid = ToStringOrNull(sbaDefaultComputerParameters.ComputerGuid);
        }

        /// <summary>
        /// A Guid? without a value returns null; otherwise Guid.ToString() gives the default
        /// hyphenated form, 32 hex digits grouped 8-4-4-4-12.
        /// </summary>
        private static string ToStringOrNull(Guid? param)
        {
            return param.HasValue ? param.Value.ToString() : null;
        }
    }
}
