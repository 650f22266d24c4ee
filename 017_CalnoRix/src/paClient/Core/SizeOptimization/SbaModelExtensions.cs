/*
 * Copies a script-based action configuration item and its nested descriptors into model objects
 * built through their constructors. The public ToModel on the item is the entry point, and it
 * calls private ToModel overloads for the descriptor, icon, sharing, execution, argument and
 * default-computer parts, each passing fields through in constructor order. String identifiers
 * become Guid values through ToGuid, and an optional nested part that is null yields a null model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Sba;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Collections;
using CalnoRix.Configuration.Lib.Icons;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store.Domain;

namespace paClient.Core.SizeOptimization
{
    internal static class SbaModelExtensions
    {
        /// <summary>
        /// Throws if SBARootId or SBAVersionId is not a valid Guid string, which stops the whole
        /// conversion.
        /// </summary>
        public static SbaModel ToModel(this SBAConfigurationItem item)
        {
            return new SbaModel(item.SBARootId.ToGuid(), item.SBAVersionId.ToGuid(), item.CheckSum, item.eContentType, (item.SBADescriptor != null) ? item.SBADescriptor.ToModel() : null);
        }

        private static SbaDescriptorModel ToModel(this SBADescriptor descriptor)
        {
            // StoreId is optional, so null becomes a null Guid? instead of being parsed, while
            // SBAId and RootSBAId must be valid Guid strings.
            return new SbaDescriptorModel(descriptor.SBAId.ToGuid(), descriptor.RootSBAId.ToGuid(), (descriptor.StoreId != null) ? new Guid?(descriptor.StoreId.ToGuid()) : null, descriptor.SQN, descriptor.Name, descriptor.Description, descriptor.Category, descriptor.Version, descriptor.DateCreated, descriptor.DateModified, descriptor.DatePublished, descriptor.LastEditorName, descriptor.CreatorName, descriptor.eStatus, descriptor.CheckSum, descriptor.DenyCommunityShare, (descriptor.Icon != null) ? descriptor.Icon.ToModel() : null, (descriptor.ShareDescriptor != null) ? descriptor.ShareDescriptor.ToModel() : null, (descriptor.ExecutionDescriptor != null) ? descriptor.ExecutionDescriptor.ToModel() : null, descriptor.IsVersionAudited);
        }

        private static IconDescriptorModel ToModel(this IconDescriptor icon)
        {
            return new IconDescriptorModel(icon.IconType, icon.IconData);
        }

        private static SbaSharingDescriptorModel ToModel(this SBASharingDescriptor sharing)
        {
            return new SbaSharingDescriptorModel(sharing.Author, sharing.Tags, sharing.Credits, sharing.AllowExposeEmail, sharing.ContactEmail, sharing.Notes, sharing.DownloadCount);
        }

        private static SbaExecutionDescriptorModel ToModel(this SBAExecutionDescriptor execution)
        {
            // Allowed entity types and arguments come from the collections' Values, so their order
            // follows dictionary enumeration; a null collection yields null, not an empty array or
            // list.
            eEntityType[] array = (execution.AllowedEntityTypes != null) ? ((SynchronizedDictionary<string, SBAAllowedEntityType>)execution.AllowedEntityTypes).Values.Select((SBAAllowedEntityType allowedType) => allowedType.eEntityType).ToArray<eEntityType>() : null;
            List<SbaArgumentDescriptorModel> arguments = (execution.Arguments != null) ? ((SynchronizedDictionary<string, SBAArgumentDescriptor>)execution.Arguments).Values.Select((SBAArgumentDescriptor argument) => argument.ToModel()).ToList<SbaArgumentDescriptorModel>() : null;
            return new SbaExecutionDescriptorModel(execution.AllowedEntitiesEx, array, execution.AtomicEntityEx, execution.ScriptData, execution.IsCompressed, execution.Interactive, execution.eAlternativeCredentialsType, execution.Timeout, execution.eScriptType, execution.eTimeoutPolicy, execution.eConcurrencyMode, execution.eExecutionContext, arguments, execution.InstructionsExecutionOnComputer, execution.SupressOutputDialog, execution.UseSdk, execution.DefaultSharedCredGuid, (execution.DefaultComputerParams != null) ? execution.DefaultComputerParams.ToModel() : null);
        }

        private static SbaArgumentDescriptorModel ToModel(this SBAArgumentDescriptor argument)
        {
            return new SbaArgumentDescriptorModel(argument.ArgumentId, argument.eArgumentType, argument.Name, argument.DefaultValue, argument.ArgumentNumber, argument.ArgumentName, argument.eEmptyBehavior, argument.ValidationString, argument.ValidationError, argument.MaskTypedCharacters, argument.EntityType, argument.SharedCredentialsId);
        }

        private static SbaDefaultComputerParametersModel ToModel(this CalnoRix.ZalriVio.Store.Domain.DefaultComputerParams parameters)
        {
            // ComputerGuid is parsed into a Guid and FQDN passes through unchanged.
            return new SbaDefaultComputerParametersModel(parameters.FQDN, parameters.ComputerGuid.ToGuid());
        }

        /// <summary>
        /// The Guid string constructor throws ArgumentNullException for null and FormatException
        /// for text that is not a Guid.
        /// </summary>
        private static Guid ToGuid(this string value)
        {
            return new Guid(value);
        }
    }
}
