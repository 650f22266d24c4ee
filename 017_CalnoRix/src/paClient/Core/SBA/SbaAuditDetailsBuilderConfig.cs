/*
 * Builds the audit configuration for script action models and supplies the extra audit details
 * recorded for scheduled scripts. SbaAuditConfiguration registers the plain properties, which
 * switch between translated IDs and descriptor fields based on the descriptor status, then hooks
 * in GetCustomAuditDetailsForSBA. That appender builds a nested dictionary of old/new pairs:
 * descriptor fields via GetBaseProperties, execution settings via
 * GetExecutionDescriptorProperties, and arguments rendered as text lines by
 * GetArgumentsDescriptor. Argument lists are compared by that same rendered text, so whatever the
 * rendering leaves out cannot register as a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;
using CalnoRix.ZalriVio;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Sba;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core.Auditing;

namespace paClient.Core.SBA
{
	internal class SbaAuditDetailsBuilderConfig
	{
		public AuditDetailsBuilderConfig<SbaModel> SbaAuditConfiguration()
		{
			AuditDetailsBuilderConfig<SbaModel> configuration = new AuditDetailsBuilderConfig<SbaModel>()
				.ClearDefaultAuditProperties()
				.WithUpdateActivityPrefix((newScript, oldScript) => oldScript != null && newScript.Descriptor?.Status == SBAStatus.Scheduled ? "Edit" : "Add")
				.WithEntityName("Script Action")
				.WithObjectGuidProperty(sba => sba.VersionId)
				.WithObjectNameProperty<ISBATranslator, Guid>(sba => sba.RootId)
				.WithCustomAuditProperty<ISBATranslator, Guid>(x => x.RootId, "Script Action Name", isObjectName: false, x => x.Descriptor?.Status != SBAStatus.Scheduled)
				.WithCustomAuditProperty<IVersionIDTranslator, Guid>(x => x.VersionId, "Link Version", isObjectName: false, x => x.Descriptor?.Status != SBAStatus.Scheduled)
				.WithCustomAuditProperty(x => x.ContentType, "Content Type")
				.WithCustomAuditProperty(x => x.Descriptor.Name, "Script Action Name", isObjectName: false, x => x.Descriptor?.Status == SBAStatus.Scheduled)
				.WithCustomAuditProperty(x => x.Descriptor.Version, "Link Version", isObjectName: false, descriptor => descriptor.Descriptor?.Status == SBAStatus.Scheduled)
				.WithCustomAuditDetailsAppender(GetCustomAuditDetailsForSBA);

			return configuration;
		}

		private IDictionary<string, object>? GetCustomAuditDetailsForSBA(SbaModel? newValue, SbaModel? oldValue, out bool show)
		{

			// The status is read from the new value, or from the old one when there is no new
			// value. A null descriptor counts as not Scheduled, and then nothing extra is shown.
			if (!((newValue ?? oldValue).Descriptor?.Status == SBAStatus.Scheduled)) 
			{ 
				show = false;
				return new Dictionary<string, object>();
			}
			show = true;
			return new Dictionary<string, object>
			{
				{ "SBA Descriptor", GetBaseProperties(newValue?.Descriptor, oldValue?.Descriptor ) }
			};
		}
		/// <summary>
		/// Each date is turned into a string only when its descriptor exists, so a missing side
		/// passes null rather than a default date.
		/// </summary>
		private object GetBaseProperties(SbaDescriptorModel newDescriptor, SbaDescriptorModel oldDescriptor)
		{
			var newExecutionDescriptor = newDescriptor?.ExecutionDescriptor;
			var oldExecutionDescriptor = oldDescriptor?.ExecutionDescriptor;

			return new Dictionary<string, object>
			{
				["Name"] = AuditDetailsBuilder.BuildProperty(newDescriptor?.Name, oldDescriptor?.Name),
				["Description"] = AuditDetailsBuilder.BuildProperty(newDescriptor?.Description, oldDescriptor?.Description),
				["ContentVersion"] = AuditDetailsBuilder.BuildProperty(newDescriptor?.Version, oldDescriptor?.Version),
				["Date Created"] = AuditDetailsBuilder.BuildProperty(newDescriptor is not null ? newDescriptor.DateCreated.ToString() : null, oldDescriptor is not null ? oldDescriptor.DateCreated.ToString() : null),
				["Script Update Date"] = AuditDetailsBuilder.BuildProperty(newDescriptor is not null ? newDescriptor.DateModified.ToString() : null, oldDescriptor is not null ? oldDescriptor.DateModified.ToString() : null),
				["Execution Descriptor"] = GetExecutionDescriptorProperties(newExecutionDescriptor, oldExecutionDescriptor),
			};
		}

		private object GetExecutionDescriptorProperties(SbaExecutionDescriptorModel newExecutionDescriptor, SbaExecutionDescriptorModel oldExecutionDescriptor)
		{
			string? entityTypeNameNewSBAExecution = null;
			string? allowedEntitiesExNewSBAExecution = null;

			string? entityTypeNameOLDSBAExecution = null;
			string? allowedEntitiesExOldSBAExecution = null;

			if (newExecutionDescriptor is not null)
			{
				// AtomicEntity is cast to eEntityType and mapped to a table name. That one name
				// fills both "Assign To" and "Entity Type".
				entityTypeNameNewSBAExecution = ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)newExecutionDescriptor.AtomicEntity);
				allowedEntitiesExNewSBAExecution = GetAllowedEntitiesFromExecutionDescriptor(newExecutionDescriptor);
			}
			if (oldExecutionDescriptor is not null)
			{
				entityTypeNameOLDSBAExecution = ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)oldExecutionDescriptor.AtomicEntity);
				allowedEntitiesExOldSBAExecution = GetAllowedEntitiesFromExecutionDescriptor(oldExecutionDescriptor);
			}



			// Taken from the new descriptor when it has arguments, otherwise from the old one. It
			// decides whether an "Arguments" entry appears at all and supplies the list shown when
			// the two sides differ.
			var argumentsDescriptor = (newExecutionDescriptor?.Arguments) ?? (oldExecutionDescriptor?.Arguments);
			var executionDescriptorData = new Dictionary<string, object>
			{
				["Allowed Entities Ex"] = AuditDetailsBuilder.BuildProperty(allowedEntitiesExNewSBAExecution, allowedEntitiesExOldSBAExecution),
				["Assign To"] = AuditDetailsBuilder.BuildProperty(entityTypeNameNewSBAExecution, entityTypeNameOLDSBAExecution),
				["Entity Type"] = AuditDetailsBuilder.BuildProperty(entityTypeNameNewSBAExecution, entityTypeNameOLDSBAExecution),
				["Script Data"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor?.ScriptData, oldExecutionDescriptor?.ScriptData),
				["Is Compressed"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.IsCompressed.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.IsCompressed.ToString() : null),
				["Security Context"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.AlternativeCredentialsType.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.AlternativeCredentialsType.ToString() : null),
				["Timeout"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.Timeout.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.Timeout.ToString() : null),
				["Script Type"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.ScriptType.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.ScriptType.ToString() : null),
				["Timeout Policy"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.TimeoutPolicy.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.TimeoutPolicy.ToString() : null),
				["Concurrency Mode"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.ConcurrencyMode.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.ConcurrencyMode.ToString() : null),
				["Execution Context"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.ExecutionContext.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.ExecutionContext.ToString() : null),
				["Instructions Execution On Computer"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor?.InstructionsExecutionOnComputer, oldExecutionDescriptor?.InstructionsExecutionOnComputer),
				["Suppress Output Dialog"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.SuppressOutputDialog.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.SuppressOutputDialog.ToString() : null),
				["Use Sdk"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor is not null ? newExecutionDescriptor.UseSdk.ToString() : null, oldExecutionDescriptor is not null ? oldExecutionDescriptor.UseSdk.ToString() : null),
				["Default Shared Credentials"] = AuditDetailsBuilder.BuildProperty(newExecutionDescriptor?.DefaultSharedCredentialsGuid, oldExecutionDescriptor?.DefaultSharedCredentialsGuid),
			};

			// With no arguments on either side, or an empty list, the "Arguments" key is left out
			// entirely.
			if (argumentsDescriptor != null && argumentsDescriptor.Any())
			{
				bool allSame = false;
				// Both sides' Arguments are rendered through
				// ConvertFromSbaArgumentDescriptorArrayToString and compared with
				// SequenceEqualSbaArgumentsDescriptor, and allSame reports the result of that
				// comparison.
				var result = AuditDetailsBuilderHelper.BuildProperty(newExecutionDescriptor, oldExecutionDescriptor, x => x.Arguments, ConvertFromSbaArgumentDescriptorArrayToString, out allSame, SequenceEqualSbaArgumentsDescriptor);

				// When the lists match, the helper's result is stored. When they differ, only the
				// rendered list from argumentsDescriptor is stored, which is the new side whenever
				// it has arguments.
				if (allSame)
				{
					executionDescriptorData.Add("Arguments", result);
				}
				else
				{
					executionDescriptorData.Add("Arguments", GetArgumentsDescriptor(argumentsDescriptor));
				}


			}
			return executionDescriptorData;
		}

		/// <summary>
		/// AllowedEntityTypes takes precedence; only when it is null is the legacy flags value in
		/// AllowedEntities decoded. Types with no table name are dropped, and an empty set yields
		/// an empty string.
		/// </summary>
		private static string GetAllowedEntitiesFromExecutionDescriptor(SbaExecutionDescriptorModel descriptor)
		{
			IEnumerable<string> entities = (descriptor.AllowedEntityTypes != null
							   ? EntityTypeSet.For(descriptor.AllowedEntityTypes)
							   : EntityTypeHelper.FromLegacyFlagsValue(descriptor.AllowedEntities))
				.Select(ZalriVioSchema.EntityTypeToAssociatedTableName)
				.Where(entityName => entityName != null);

			return string.Join(", ", entities);
		}

		/// <summary>
		/// Emits nine labelled lines per argument, in collection order, so two arguments give
		/// eighteen strings. The result is a List&lt;string&gt;, which
		/// SequenceEqualSbaArgumentsDescriptor relies on when it casts.
		/// </summary>
		private object GetArgumentsDescriptor(IReadOnlyCollection<SbaArgumentDescriptorModel> argumentsDescriptor)
		{
			List<string> description = new List<string>() { };
			foreach (var argument in argumentsDescriptor)
			{
				description.Add($"Argument Type: {argument.ArgumentType}");
				description.Add($"Name: {argument.ArgumentName}");
				description.Add($"Default Value: {argument.DefaultValue}");
				description.Add($"Argument Number: {argument.ArgumentNumber}");
				description.Add($"Empty Behavior: {argument.EmptyBehavior}");
				description.Add($"Validation String: {argument.ValidationString}");
				description.Add($"Validation Error: {argument.ValidationError}");
				description.Add($"Mask Typed Characters: {argument.MaskTypedCharacters}");
				description.Add($"Record Type: {(eEntityType)argument.EntityType}");
			}
			return description;
		}
		/// <summary>
		/// The second parameter is not used; only the argument collection is rendered.
		/// </summary>
		private object ConvertFromSbaArgumentDescriptorArrayToString(IReadOnlyCollection<SbaArgumentDescriptorModel> arg, object _)
		{
			return GetArgumentsDescriptor(arg);
		}

		/// <summary>
		/// An input that is null or not an argument collection becomes an empty list, so two empty
		/// sides compare equal. Equality is order-sensitive and goes by the rendered lines, not by
		/// object identity.
		/// </summary>
		private bool SequenceEqualSbaArgumentsDescriptor(object obj1, object obj2)
		{
			IReadOnlyCollection<SbaArgumentDescriptorModel> arg1 = (obj1 as IReadOnlyCollection<SbaArgumentDescriptorModel>) ?? new List<SbaArgumentDescriptorModel>();
			IReadOnlyCollection<SbaArgumentDescriptorModel> arg2 = (obj2 as IReadOnlyCollection<SbaArgumentDescriptorModel>) ?? new List<SbaArgumentDescriptorModel>();
			return ((GetArgumentsDescriptor(arg1) as List<string>)).SequenceEqual((GetArgumentsDescriptor(arg2) as List<string>));
		}
	}
}
