/*
 * Converts the store's SBADescriptor into the service's write and update data contracts. The two
 * public extension methods build the top-level contract and hand each nested part (icon, sharing,
 * execution, arguments) to a private ToServiceContract overload, which C# picks by the receiver's
 * type. Nested parts are mapped with ?., so a null part stays null in the contract. The descriptor
 * itself is not null-checked. Enum values are cast into the matching service enum types, which
 * carries the underlying number across unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.SBA.Common.Contracts;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Core.Common
{
    public static class DtoToCoreSbaCommonMappers
    {
        /// <summary>
        /// Builds the create contract, which carries the root id and both dates as well as the
        /// common fields. Each id is turned into a Guid with new Guid. If a value is not in a form
        /// Guid accepts, it throws, so the whole mapping fails instead of returning a partial
        /// contract.
        /// </summary>
        public static WriteSbaDataContract ToServiceContract(this SBADescriptor descriptor)
        {
            return new WriteSbaDataContract
                   {
                       SbaDescriptorDataContract = new WriteSbaDescriptorDataContract
                                                   {
                                                       Category = descriptor.Category,
                                                       CheckSum = descriptor.CheckSum,
                                                       CreatorName = descriptor.CreatorName,
                                                       DateCreated = descriptor.DateCreated,
                                                       DateModified = descriptor.DateModified,
                                                       Description = descriptor.Description,
                                                       LastEditorName = descriptor.LastEditorName,
                                                       Name = descriptor.Name,
                                                       RootSbaId = new Guid(descriptor.RootSBAId),
                                                       SbaId = new Guid(descriptor.SBAId),
                                                       Version = descriptor.Version,
                                                       Icon = descriptor.Icon?.ToServiceContract()
                                                   },
                       SbaSharingDescriptorDataContract = descriptor.ShareDescriptor?.ToServiceContract(),
                       SbaExecutionDescriptorDataContract = descriptor.ExecutionDescriptor?.ToServiceContract()
                   };
        }

        /// <summary>
        /// Mirrors ToServiceContract but leaves out RootSbaId, DateCreated and DateModified. An
        /// update therefore sends only the editable descriptor fields together with the target
        /// SbaId. If the contract is changed, keep the two methods aligned field by field where
        /// they overlap.
        /// </summary>
        public static UpdateSbaDataContract ToUpdateServiceContract(this SBADescriptor descriptor)
        {
            return new UpdateSbaDataContract
                   {
                       SbaDescriptorDataContract = new UpdateSbaDescriptorDataContract
                                                   {
                                                       Category = descriptor.Category,
                                                       CheckSum = descriptor.CheckSum,
                                                       CreatorName = descriptor.CreatorName,
                                                       Description = descriptor.Description,
                                                       LastEditorName = descriptor.LastEditorName,
                                                       Name = descriptor.Name,
                                                       SbaId = new Guid(descriptor.SBAId),
                                                       Version = descriptor.Version,
                                                       Icon = descriptor.Icon?.ToServiceContract()
                                                   },
                       SbaSharingDescriptorDataContract = descriptor.ShareDescriptor?.ToServiceContract(),
                       SbaExecutionDescriptorDataContract = descriptor.ExecutionDescriptor?.ToServiceContract()
                   };
        }

        /// <summary>
        /// Maps the execution settings one field at a time. Nullable enums pass through as null,
        /// and any other value is cast by its number with no range check.
        /// </summary>
        private static SbaExecutionDescriptorDataContract ToServiceContract(this SBAExecutionDescriptor featureDescriptor)
        {
            return new SbaExecutionDescriptorDataContract
                   {
                       AllowedEntitiesEx = featureDescriptor.AllowedEntitiesEx,
                       AllowedEntityTypes = featureDescriptor.AllowedEntityTypes
                                                             ?.Values.Select(sbaAllowedEntityType => sbaAllowedEntityType.EntityType)
                                                             .ToList(),
                       AltCredentialsType = (global::ZalriVio.Common.Enums.AlternativeCredentialsType?)featureDescriptor.AltCredentialsType,
                       AtomicEntityEx = featureDescriptor.AtomicEntityEx,
                       ConcurrencyMode = (global::ZalriVio.Common.Enums.ScriptConcurrencyMode?)featureDescriptor.ConcurrencyMode,
                       ExecutionContext = (global::ZalriVio.Common.Enums.SBAExecutionContext?)featureDescriptor.ExecutionContext,
                       InstructionsExecutionOnComputer = featureDescriptor.InstructionsExecutionOnComputer,
                       Interactive = featureDescriptor.Interactive,
                       IsCompressed = featureDescriptor.IsCompressed,
                       ScriptData = featureDescriptor.ScriptData,
                       ScriptType = (global::ZalriVio.Common.Enums.ScriptType?)featureDescriptor.ScriptType,
                       Timeout = featureDescriptor.Timeout,
                       TimeoutPolicy = (global::ZalriVio.Common.Enums.ScriptTimeoutPolicy?)featureDescriptor.TimeoutPolicy,
                       Arguments = featureDescriptor.Arguments?.ToServiceContract()
                   };
        }

        /// <summary>
        /// Copies only the icon data and type; no other icon member reaches the service.
        /// </summary>
        private static IconDescriptorDataContract ToServiceContract(this CalnoRix.Configuration.Lib.Icons.IconDescriptor iconDescriptor)
        {
            return new IconDescriptorDataContract
                   {
                       IconData = iconDescriptor.IconData,
                       IconType = iconDescriptor.IconType
                   };
        }

        /// <summary>
        /// Field-for-field copy of the sharing metadata, including DownloadCount and the
        /// email-exposure flag.
        /// </summary>
        private static SbaSharingDescriptorDataContract ToServiceContract(this SBASharingDescriptor sharingDescriptor)
        {
            return new SbaSharingDescriptorDataContract
                   {
                       AllowExposeEmail = sharingDescriptor.AllowExposeEmail,
                       Author = sharingDescriptor.Author,
                       ContactEmail = sharingDescriptor.ContactEmail,
                       Credits = sharingDescriptor.Credits,
                       DownloadCount = sharingDescriptor.DownloadCount,
                       Notes = sharingDescriptor.Notes,
                       Tags = sharingDescriptor.Tags
                   };
        }

        /// <summary>
        /// ArgumentType and EmptyBehavior are cast into service enums by number. The other fields,
        /// including the validation string and error text, are copied as they are.
        /// </summary>
        private static SbaArgumentDescriptorDataContract ToServiceContract(this SBAArgumentDescriptor argumentDescriptor)
        {
            return new SbaArgumentDescriptorDataContract
                   {
                       ArgumentId = argumentDescriptor.ArgumentId,
                       ArgumentNumber = argumentDescriptor.ArgumentNumber,
                       ArgumentType = (global::ZalriVio.Common.Enums.ScriptArgumentType?)argumentDescriptor.ArgumentType,
                       DefaultValue = argumentDescriptor.DefaultValue,
                       EntityType = argumentDescriptor.EntityType,
                       MaskTypedCharacters = argumentDescriptor.MaskTypedCharacters,
                       Name = argumentDescriptor.Name,
                       ArgumentName = argumentDescriptor.ArgumentName,
                       ValidationError = argumentDescriptor.ValidationError,
                       ValidationString = argumentDescriptor.ValidationString,
                       EmptyBehavior = (global::ZalriVio.Common.Enums.EmptyBehavior?)argumentDescriptor.EmptyBehavior
                   };
        }

        /// <summary>
        /// Turns the keyed collection into a dictionary that keeps the same keys, and maps each
        /// value through the argument overload. ToDictionary throws ArgumentException when two
        /// pairs share a key and ArgumentNullException on a null key. A null value makes the
        /// argument overload throw when it reads the value's members.
        /// </summary>
        private static IDictionary<string, SbaArgumentDescriptorDataContract> ToServiceContract(
            this CalnoRix.Configuration.KeyedConfigurationCollection<SBAArgumentDescriptor> collection)
        {
            // The projection into an anonymous pair only renames Key and Value. Mapping happens in
            // ToDictionary's value selector, so each argument is converted exactly once.
            return collection.Select(pair => new { Key = pair.Key, Value = pair.Value })
                             .ToDictionary(anon => anon.Key, anon => anon.Value.ToServiceContract());
        }
    }
}
