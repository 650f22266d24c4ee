/*
 * Builds the audit configuration for script action models, choosing which properties are logged
 * and adding a nested details dictionary. BuildAuditConfig chains settings on an
 * AuditDetailsBuilderConfig and registers AppendSbaDetails as the custom appender. That appender
 * produces content only for models whose descriptor status is New, and it descends through
 * AppendSbaDescriptor into AppendSbaExecutionDescriptor. Each level pairs current and old values
 * through AuditDetailsBuilder.BuildProperty, so either side may be null. Argument lists are
 * flattened to strings, and the same strings feed the equality check that decides whether
 * arguments changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core.Auditing;

using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.Sba;
using ZalriVio.Common.Enums;

namespace FolderTreeSync
{
    /// <summary>
    /// Defines the configuration for SBA UI events auditing.
    /// </summary>
    internal class ScriptActionAuditBuilder
    {
        public AuditDetailsBuilderConfig<SbaModel> BuildAuditConfig() =>
            new AuditDetailsBuilderConfig<SbaModel>()
                .ClearDefaultAuditProperties()
                .WithUpdateActivityPrefix((currentVersion, oldVersion) => oldVersion != null && currentVersion.Descriptor?.Status == SBAStatus.New ? "Edit" : "Add")
                .WithEntityName("Script Action")
                .WithObjectGuidProperty(sba => sba.VersionId)
                .WithObjectNameProperty<ISBATranslator, Guid>(sba => sba.RootId)
                .WithCustomAuditProperty<ISBATranslator, Guid>(x => x.RootId, "Script Action Name", false, x => x.Descriptor?.Status != SBAStatus.New)
                .WithCustomAuditProperty<IVersionIDTranslator, Guid>(x => x.VersionId, "Link Version", false, x => x.Descriptor?.Status != SBAStatus.New)
                .WithCustomAuditProperty(x => x.ContentType, "Content Type")
                .WithCustomAuditProperty(x => x.Descriptor.Name, "Script Action Name", false, x => x.Descriptor?.Status == SBAStatus.New)
                .WithCustomAuditProperty(x => x.Descriptor.Version, "Link Version", false, x => x.Descriptor?.Status == SBAStatus.New)
                .WithCustomAuditDetailsAppender(AppendSbaDetails);

        private IDictionary<string, object> AppendSbaDetails(SbaModel sba, SbaModel oldSba, out bool contenetVersionHasChanged)
        {
            // Status is read from the current model, or from the old one when the current model is
            // null. At least one of the two must be non-null, or this dereference throws.
            if ((sba ?? oldSba).Descriptor?.Status != SBAStatus.New)
            {
                // Non-New models add no details and report no content-version change.
                contenetVersionHasChanged = false;
                return new Dictionary<string, object>();
            }
            // The out flag is true for every New model, whether or not any descriptor field
            // differs.
            contenetVersionHasChanged = true;

            var appendix = new Dictionary<string, object>();
            // The descriptor is nested under a single key, so its properties appear as a
            // sub-dictionary of the audit details.
            appendix.Add("SBA Descriptor", AppendSbaDescriptor(sba?.Descriptor, oldSba?.Descriptor));

            return appendix;
        }

        /// <summary>
        /// Either descriptor may be null, for example on an add or a delete. The null-conditional
        /// chains then give null for that side instead of throwing, and the dates are compared as
        /// strings.
        /// </summary>
        private object AppendSbaDescriptor(SbaDescriptorModel sba, SbaDescriptorModel oldSba)
        {
            var sbaExecutionDescriptor = sba?.ExecutionDescriptor;
            var oldSbaExecutionDescriptor = oldSba?.ExecutionDescriptor;

            var appendix = new Dictionary<string, object>
            {
                ["Name"] = AuditDetailsBuilder.BuildProperty(sba?.Name, oldSba?.Name),
                ["Description"] = AuditDetailsBuilder.BuildProperty(sba?.Description, oldSba?.Description),
                ["ContentVersion"] = AuditDetailsBuilder.BuildProperty(sba?.Version, oldSba?.Version),
                ["Date Created"] = AuditDetailsBuilder.BuildProperty(sba?.DateCreated.ToString(), oldSba?.DateCreated.ToString()),
                ["Script Update Date"] = AuditDetailsBuilder.BuildProperty(sba?.DateModified.ToString(), oldSba?.DateModified.ToString())
            };

            // The execution descriptor becomes another nested level under the descriptor.
            appendix["Execution Descriptor"] = AppendSbaExecutionDescriptor(sbaExecutionDescriptor, oldSbaExecutionDescriptor);

            return appendix;
        }

        private object AppendSbaExecutionDescriptor(SbaExecutionDescriptorModel sbaExecutionDescriptor, SbaExecutionDescriptorModel oldSbaExecutionDescriptor)
        {
            string atomicEntity = null, entityTypes = null;
            if (sbaExecutionDescriptor != null)
            {
                // The numeric atomic entity is cast to eEntityType so it can be logged as its
                // table name instead of a number.
                atomicEntity = ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)sbaExecutionDescriptor.AtomicEntity);
                entityTypes = GetEntityTypes(sbaExecutionDescriptor);
            }

            string oldAtomicEntity = null, oldEntityTypes = null;
            if (oldSbaExecutionDescriptor != null)
            {
                oldAtomicEntity = ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)oldSbaExecutionDescriptor.AtomicEntity);
                oldEntityTypes = GetEntityTypes(oldSbaExecutionDescriptor);
            }

            // Arguments are taken from the current descriptor, falling back to the old one. This
            // lets a deletion still log the argument list.
            var arguments = sbaExecutionDescriptor?.Arguments ?? oldSbaExecutionDescriptor?.Arguments;

            var appendix = new Dictionary<string, object>
            {
                ["Allowed Entities Ex"] = AuditDetailsBuilder.BuildProperty(entityTypes, oldEntityTypes),
                ["Assign To"] = AuditDetailsBuilder.BuildProperty(atomicEntity, oldAtomicEntity),
                ["Entity Type"] = AuditDetailsBuilder.BuildProperty(atomicEntity, oldAtomicEntity),
                ["Script Data"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.ScriptData, oldSbaExecutionDescriptor?.ScriptData),
                ["Is Compressed"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.IsCompressed.ToString(), oldSbaExecutionDescriptor?.IsCompressed.ToString()),
                ["Security Context"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.AlternativeCredentialsType.ToString(), oldSbaExecutionDescriptor?.AlternativeCredentialsType.ToString()),
                ["Timeout"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.Timeout.ToString(), oldSbaExecutionDescriptor?.Timeout.ToString()),
                ["Script Type"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.ScriptType.ToString(), oldSbaExecutionDescriptor?.ScriptType.ToString()),
                ["Timeout Policy"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.TimeoutPolicy.ToString(), oldSbaExecutionDescriptor?.TimeoutPolicy.ToString()),
                ["Concurrency Mode"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.ConcurrencyMode.ToString(), oldSbaExecutionDescriptor?.ConcurrencyMode.ToString()),
                ["Execution Context"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.ExecutionContext.ToString(), oldSbaExecutionDescriptor?.ExecutionContext.ToString()),
                ["Instructions Execution On Computer"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.InstructionsExecutionOnComputer, oldSbaExecutionDescriptor?.InstructionsExecutionOnComputer),
                ["Suppress Output Dialog"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.SuppressOutputDialog.ToString(), oldSbaExecutionDescriptor?.SuppressOutputDialog.ToString()),
                ["Use Sdk"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.UseSdk.ToString(), oldSbaExecutionDescriptor?.UseSdk.ToString()),
                ["Default Shared Credentials"] = AuditDetailsBuilder.BuildProperty(sbaExecutionDescriptor?.DefaultSharedCredentialsGuid, oldSbaExecutionDescriptor?.DefaultSharedCredentialsGuid)
            };

            // The arguments entry is added only when one side has a non-empty list. With no
            // arguments on either side, the key is absent.
            if (arguments != null && arguments.Any())
            {
                var argumentsHasChanged = false;
                // Both lists are flattened to strings and compared in order. A null side is
                // replaced by an empty list. For example, an old side with none and a new side
                // with one argument gives nine strings versus zero, which is reported as changed.
                // The cast to List<string> depends on SbaArgumentsToStringForAudit returning that
                // type.
                var argumentsProperty = ChangeDetector.CompareValues(sbaExecutionDescriptor, oldSbaExecutionDescriptor, x => x.Arguments, (v1, v2) =>
                    SbaArgumentsToStringForAudit(v1),
                    out argumentsHasChanged,
                    (v1, v2) => (SbaArgumentsToStringForAudit(v1 as IReadOnlyCollection<SbaArgumentDescriptorModel> ?? new List<SbaArgumentDescriptorModel>()) as List<string>)
                        .SequenceEqual(SbaArgumentsToStringForAudit(v2 as IReadOnlyCollection<SbaArgumentDescriptorModel> ?? new List<SbaArgumentDescriptorModel>()) as List<string>));
                if (argumentsHasChanged)
                {
                    appendix.Add("Arguments", argumentsProperty);
                }
                else
                {
                    // When nothing changed, the plain flattened list is logged instead of the
                    // comparison property.
                    appendix.Add("Arguments", SbaArgumentsToStringForAudit(arguments));
                }
            }

            return appendix;
        }

        private static string GetEntityTypes(SbaExecutionDescriptorModel sbaExecutionDescriptor)
        {
            // The AllowedEntityTypes collection takes precedence; when it is null, the legacy
            // flags value is decoded instead. Types with no associated table name are dropped. Two
            // mapped types join as "A, B", and none gives an empty string.
            var entities = (sbaExecutionDescriptor.AllowedEntityTypes != null ? (IEnumerable<eEntityType>)EntityTypeSet.For(sbaExecutionDescriptor.AllowedEntityTypes) : EntityTypeHelper.FromLegacyFlagsValue(sbaExecutionDescriptor.AllowedEntities))
                .Select((i) => ZalriVioSchema.EntityTypeToAssociatedTableName(i))
                .Where((x) => x != null);

            string entityTypes = string.Join(", ", entities);
            return entityTypes;
        }

        /// <summary>
        /// Each argument contributes exactly nine strings in a fixed order. That order makes the
        /// sequence comparison positional, so reordered arguments count as a change.
        /// </summary>
        private object SbaArgumentsToStringForAudit(IReadOnlyCollection<SbaArgumentDescriptorModel> arguments)
        {
            var tempList = new List<string>();
            foreach (var v in arguments)
            {
                tempList.Add($"{"Argument Type"}: {v.ArgumentType}");
                tempList.Add($"Name: {v.ArgumentName}");
                tempList.Add($"Default Value: {v.DefaultValue}");
                tempList.Add($"{"Argument Number"}: {v.ArgumentNumber}");
                tempList.Add($"{"Empty Behavior"}: {v.EmptyBehavior}");
                tempList.Add($"Validation String: {v.ValidationString}");
                tempList.Add($"Validation Error: {v.ValidationError}");
                tempList.Add($"{"Mask Typed Characters"}: {v.MaskTypedCharacters}");
                // The entity type is cast to eEntityType so it is written as an enum name.
                tempList.Add($"{"Record Type"}: {((eEntityType) v.EntityType)}");
            }
            return tempList;
        }
    }
}
