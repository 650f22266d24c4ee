/*
 * Converts a stored SBA configuration item and its nested descriptors into the Sba model types
 * through extension methods. ToSbaModel is the only public entry; it calls the private ToModel
 * overloads, which the compiler picks by parameter type, down the chain from descriptor to icon,
 * sharing and execution, and from execution to arguments and default computer parameters. Any
 * nested descriptor that is null maps to null through the ?. operator.
 */
using System;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Sba;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Configuration.Lib.Icons;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store.Domain;

namespace FolderTreeSync
{
    static class SbaModelMappings
    {
        /// <summary>
        /// SBARootId and SBAVersionId go through Guid.Parse, so a null or malformed value throws
        /// instead of producing a model.
        /// </summary>
        public static SbaModel ToSbaModel(this SBAConfigurationItem ccItem)
        {
            SbaModel result =
            new SbaModel(Guid.Parse(ccItem.SBARootId), Guid.Parse(ccItem.SBAVersionId),
                ccItem.CheckSum, ccItem.eContentType, ccItem.SBADescriptor?.ToModel());
            return result;
        }

        static SbaDescriptorModel ToModel(this SBADescriptor model)
        {
            // SBAId and RootSBAId must parse, but StoreId is optional: null becomes a null Guid?
            // rather than an exception.
            return new SbaDescriptorModel(Guid.Parse(model.SBAId), Guid.Parse(model.RootSBAId), 
                model.StoreId == null ? null : new Guid?(Guid.Parse(model.StoreId)), model.SQN,
                model.Name, model.Description, model.Category, model.Version, model.DateCreated, 
                model.DateModified, model.DatePublished, model.LastEditorName, model.CreatorName, 
                model.eStatus, model.CheckSum, model.DenyCommunityShare, model.Icon?.ToModel(),
                model.ShareDescriptor?.ToModel(), model.ExecutionDescriptor?.ToModel(), 
                model.IsVersionAudited);
        }
        static IconDescriptorModel ToModel(this IconDescriptor model)
        {
            return new IconDescriptorModel(model.IconType, model.IconData);
        }
        static SbaSharingDescriptorModel ToModel(this SBASharingDescriptor model)
        {
            return new SbaSharingDescriptorModel(model.Author, model.Tags, model.Credits,
                model.AllowExposeEmail, model.ContactEmail, model.Notes, model.DownloadCount);
        }
        static SbaExecutionDescriptorModel ToModel(this SBAExecutionDescriptor model)
        {
            // AllowedEntityTypes and Arguments are read through their Values; only the entity type
            // of each entry and each argument's converted model are kept. A null collection gives
            // a null array or list, not an empty one.
            return new SbaExecutionDescriptorModel(model.AllowedEntitiesEx,
                model.AllowedEntityTypes?.Values.Select(it => it.eEntityType).ToArray(),
                model.AtomicEntityEx, model.ScriptData, model.IsCompressed, model.Interactive, 
                model.eAlternativeCredentialsType, model.Timeout, model.eScriptType, model.eTimeoutPolicy, 
                model.eConcurrencyMode, model.eExecutionContext, model.Arguments?.Values.Select(it => it.ToModel()).ToList(), 
                model.InstructionsExecutionOnComputer,
                model.SupressOutputDialog, model.UseSdk, model.DefaultSharedCredGuid,
                model.DefaultComputerParams?.ToModel());
        }
        static SbaArgumentDescriptorModel ToModel(this SBAArgumentDescriptor model)
        {
            return new SbaArgumentDescriptorModel(model.ArgumentId, model.eArgumentType, model.Name,
                model.DefaultValue, model.ArgumentNumber, model.ArgumentName, model.eEmptyBehavior,
                model.ValidationString, model.ValidationError, model.MaskTypedCharacters, 
                model.EntityType, model.SharedCredentialsId);
        }
        static SbaDefaultComputerParametersModel ToModel(this DefaultComputerParams model)
        {
            // FQDN passes through unchecked, while ComputerGuid must parse or the whole conversion
            // throws.
            return new SbaDefaultComputerParametersModel(model.FQDN, Guid.Parse(model.ComputerGuid));
        }
    }
}
