/*
 * Copies an SbaModel onto an existing SBAConfigurationItem in place, field by field. Nested
 * descriptors (the main descriptor, its icon, sharing and execution descriptors, and the default
 * computer parameters) go through ApplyInitialized along with the matching private Apply method,
 * and the returned object is assigned back to the property. Keyed collections (allowed entity
 * types and arguments) go through Init, with a dictionary built from the source list and a
 * per-item callback. Guid identifiers are turned into strings by ToStringNullable.
 */
using System;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Sba;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib.Icons;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store.Domain;

namespace __Namespace__
{
    internal static class SbaConfigurationItemEx
    {
        public static void Apply(this SBAConfigurationItem self, SbaModel source)
        {
            // Ids are stored as strings on the target, and a null Guid becomes a null string
            // rather than an empty one.
            self.SBAVersionId = ToStringNullable(source.VersionId);
            self.SBARootId = ToStringNullable(source.RootId);
            self.CheckSum = source.CheckSum;
            self.eContentType = source.ContentType;
            // Both the current descriptor and the source are handed over, and the result replaces
            // the property, so callers see whatever instance ApplyInitialized returns.
            self.SBADescriptor = self.SBADescriptor.ApplyInitialized(source.Descriptor, ApplySbaDescriptor);
        }

        private static void ApplySbaDescriptor(SBADescriptor self, SbaDescriptorModel source)
        {
            self.SBAId = ToStringNullable(source.Id);
            self.RootSBAId = ToStringNullable(source.RootId);
            self.StoreId = ToStringNullable(source.StoreId);
            self.SQN = source.Sqn;
            self.Name = source.Name;
            self.Description = source.Description;
            self.Category = source.Category;
            self.Version = source.Version;
            self.DateCreated = source.DateCreated;
            self.DateModified = source.DateModified;
            self.DatePublished = source.DatePublished;
            self.LastEditorName = source.LastEditorName;
            self.CreatorName = source.CreatorName;
            self.eStatus = source.Status;
            self.CheckSum = source.CheckSum;
            self.DenyCommunityShare = source.DenyCommunityShare;
            self.Icon = self.Icon.ApplyInitialized(source.Icon, ApplyIcon);
            self.ShareDescriptor = self.ShareDescriptor.ApplyInitialized(source.ShareDescriptor, ApplySharingDescriptor);
            self.ExecutionDescriptor = self.ExecutionDescriptor.ApplyInitialized(source.ExecutionDescriptor, ApplyExecutionDescriptor);
            self.IsVersionAudited = source.IsVersionAudited;
        }

        private static void ApplyIcon(IconDescriptor self, IconDescriptorModel source)
        {
            self.IconType = source.IconType;
            self.IconData = source.IconData;
        }

        private static void ApplySharingDescriptor(SBASharingDescriptor self, SbaSharingDescriptorModel source)
        {
            self.Author = source.Author;
            self.Tags = source.Tags;
            self.Credits = source.Credits;
            self.AllowExposeEmail = source.AllowExposeEmail;
            self.ContactEmail = source.ContactEmail;
            self.Notes = source.Notes;
            self.DownloadCount = source.DownloadCount;
        }

        private static void ApplyExecutionDescriptor(SBAExecutionDescriptor self, SbaExecutionDescriptorModel source)
        {
            self.AllowedEntitiesEx = source.AllowedEntities;
            // Source entity types are keyed with ToEntityTypeKey, and two entries with the same
            // key make ToDictionary throw ArgumentException. A null source list passes null to
            // Init. The callback ignores its second argument and writes only the entity type.
            self.AllowedEntityTypes = self.AllowedEntityTypes.Init(source.AllowedEntityTypes?.ToDictionary(x => x.ToEntityTypeKey()), (x, _, value) => ApplyAllowedEntityType(x, value));
            self.AtomicEntityEx = source.AtomicEntity;
            self.ScriptData = source.ScriptData;
            self.IsCompressed = source.IsCompressed;
            self.Interactive = source.Interactive;
            self.eAlternativeCredentialsType = source.AlternativeCredentialsType;
            self.Timeout = source.Timeout;
            self.eScriptType = source.ScriptType;
            self.eTimeoutPolicy = source.TimeoutPolicy;
            self.eConcurrencyMode = source.ConcurrencyMode;
            self.eExecutionContext = source.ExecutionContext;
            // Arguments are keyed by ArgumentId, so duplicate ids in the source make ToDictionary
            // throw. Each value is copied with ApplyArgument.
            self.Arguments = self.Arguments.Init(source.Arguments?.ToDictionary(x => x.ArgumentId, x => x), (x, _, value) => ApplyArgument(x, value));
            self.InstructionsExecutionOnComputer = source.InstructionsExecutionOnComputer;
            // The source's SuppressOutputDialog maps onto the target's differently spelled
            // SupressOutputDialog.
            self.SupressOutputDialog = source.SuppressOutputDialog;
            self.UseSdk = source.UseSdk;
            self.DefaultSharedCredGuid = source.DefaultSharedCredentialsGuid;
            self.DefaultComputerParams = self.DefaultComputerParams.ApplyInitialized(source.DefaultComputerParameters, ApplyDefaultComputerParameters);
        }

        private static void ApplyArgument(SBAArgumentDescriptor self, SbaArgumentDescriptorModel source)
        {
            self.ArgumentId = source.ArgumentId;
            self.eArgumentType = source.ArgumentType;
            self.Name = source.Name;
            self.DefaultValue = source.DefaultValue;
            self.ArgumentNumber = source.ArgumentNumber;
            self.ArgumentName = source.ArgumentName;
            self.eEmptyBehavior = source.EmptyBehavior;
            self.ValidationString = source.ValidationString;
            self.ValidationError = source.ValidationError;
            self.MaskTypedCharacters = source.MaskTypedCharacters;
            self.EntityType = source.EntityType;
            self.SharedCredentialsId = source.SharedCredentialsId;
        }

        private static void ApplyDefaultComputerParameters(DefaultComputerParams self, SbaDefaultComputerParametersModel source)
        {
            self.FQDN = source.Fqdn;
            // ComputerGuid goes through the same Guid-to-string conversion as the ids.
            self.ComputerGuid = ToStringNullable(source.ComputerGuid);
        }

        private static string ToStringNullable(Guid? self)
        {
            // Guid.ToString() without a format gives the D form: 32 lowercase hex digits in groups
            // of 8, 4, 4, 4 and 12, separated by hyphens.
            return self?.ToString();
        }

        /// <summary>
        /// Serves as the per-item callback for allowed entity types; the target holds nothing but
        /// the enum value.
        /// </summary>
        private static void ApplyAllowedEntityType(SBAAllowedEntityType self, eEntityType source)
        {
            self.eEntityType = source;
        }
    }
}
