/*
 * Serves the trigger operations of the PowerShell configuration service: schedule lookups, trigger
 * template create/read/update/delete, and incident trigger and trigger action management. Template
 * changes check the configure-triggers permission, name uniqueness and format-specific rules, then
 * block on the triggerRepository task. For WebHook templates the HTTP headers are stored in the
 * template's Subject field. Trigger operations find the trigger in
 * AlertsFactory.Current.triggersCollection, change its ConfigElement through
 * IncidentTriggerFactory.Instance, and persist it through IncidentFactory.Instance. The async
 * trigger methods run their work inside Task.Run, so any exception they throw reaches the caller
 * through the await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.ServiceModel;
using CalnoRix.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.CmdletIncidentsClient;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using TriggerAction = ZalriVio.PowerShell.Common.Contract.Triggers.Data.TriggerAction;


namespace ZalriVio.PowerShell.Server
{
	public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
	{
		/// <summary>
		/// Throws if any built-in or custom schedule already has this exact friendly name
		/// (case-sensitive). Built-in schedules are checked first, so a name present in both lists
		/// is reported as built-in.
		/// </summary>
		private void checkIfsBuiltInTriggerScheduleAlreadyExists(string scheduleName)
		{
			if (triggerRepository.GetBuiltInTriggerSchedules().Any(p => p.FriendlyName == scheduleName))
			{
				throw new InvalidOperationException($"Built-in schedule '{scheduleName}' already exists");
			}
			if (triggerRepository.GetCustomTriggerSchedules().Any(p => p.FriendlyName == scheduleName))
			{
				throw new InvalidOperationException($"Custom schedule '{scheduleName}' already exists");
			}
		}
		/// <summary>
		/// Returns the first built-in schedule whose FriendlyName matches exactly. If none matches,
		/// returns false and sets schedule to null.
		/// </summary>
		private bool TryGetBuiltinSchedule(string scheduleName, out IncidentSchedule schedule)
		{
			schedule = triggerRepository.GetBuiltInTriggerSchedules().FirstOrDefault(p => p.FriendlyName == scheduleName);
			return schedule != null;
		}

		/// <summary>
		/// Works like TryGetBuiltinSchedule but searches only the custom schedules.
		/// </summary>
		private bool TryGetCustomSchedule(string scheduleName, out IncidentSchedule schedule)
		{
			schedule = triggerRepository.GetCustomTriggerSchedules().FirstOrDefault(p => p.FriendlyName == scheduleName);
			return schedule != null;
		}
		/// <summary>
		/// Matches on ID rather than friendly name. Returns false with a null schedule when no
		/// built-in schedule has that ID.
		/// </summary>
		private bool TryGetBuiltInScheduleById(string scheduleId, out IncidentSchedule schedule)
		{
			schedule = triggerRepository.GetBuiltInTriggerSchedules().FirstOrDefault(p => p.ID == scheduleId);
			return schedule != null;
		}

		/// <summary>
		/// Looks up a custom schedule by exact ID. Returns false with a null schedule when none is
		/// found.
		/// </summary>
		private bool TryGetCustomScheduleById(string scheduleId, out IncidentSchedule schedule)
		{
			schedule = triggerRepository.GetCustomTriggerSchedules().FirstOrDefault(p => p.ID == scheduleId);
			return schedule != null;
		}
		/// <summary>
		/// Copies each day/hours entry into the target schedule. Entries whose SelectedHours is
		/// None are skipped, so days with no hours chosen add nothing.
		/// </summary>
		private static void AddSchedule(IncidentSchedule schedule, ICollection<DayHours> schedules)
		{
			foreach (var newSchedule in schedules)
			{
				if (newSchedule.SelectedHours != IncidentScheduleHour.None)
				{
					schedule.AddSchedule(newSchedule.Day, newSchedule.SelectedHours);
				}
			}
		}
		/// <summary>
		/// Each filter narrows the same lazy query. A null Source or Type, or an empty Name or
		/// TemplateId, leaves that filter off, so an empty request returns every template.
		/// </summary>
		public GetTriggerTemplatesResponse GetTriggerTemplates(GetTriggerTemplatesRequest request)
		{
			var allTemplates = triggerRepository.GetAllTriggerTemplates();

			if (request.Source != null)
			{
				// The stored TemplateType is cast numerically to the contract enum, so this match
				// depends on the two enums sharing underlying values.
				allTemplates = allTemplates.Where(t => ((TriggerTemplateSource)t.TemplateType) == request.Source);
			}

			if (request.Type != null)
			{
				allTemplates = allTemplates.Where(t => ((TriggerTemplateType)t.FormatType) == request.Type);
			}

			if (!string.IsNullOrEmpty(request.Name))
			{
				// Name and TemplateId use exact, case-sensitive comparison.
				allTemplates = allTemplates.Where(t => t.Name == request.Name);
			}

			if (!string.IsNullOrEmpty(request.TemplateId))
			{
				allTemplates = allTemplates.Where(t => t.TemplateId == request.TemplateId);
			}

			var response = new GetTriggerTemplatesResponse
			{
				Templates = allTemplates.Select(ConvertFromCoreModel).ToList()
			};

			return response;
		}

		/// <summary>
		/// Checks permission before anything else, so a caller without it gets no information about
		/// existing names.
		/// </summary>
		public CreateTriggerTemplateResponse CreateTriggerTemplate(CreateTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			if (TemplateNameExists(request.Name))
			{
				throw new InvalidOperationException($"A trigger template with name '{request.Name}' already exists");
			}

			// Throws NotSupportedException for a type other than General or WebHook, before any
			// validation or storage.
			var formatType = ConvertToCoreTemplateFormatType(request.Type);
			var (subject, body) = ValidateTriggerTemplateData(formatType, request.Body, request.Subject, request.HttpHeaders, request.DisableJsonValidation);

			// New templates always get a fresh GUID id and Generic type, are never default, and
			// have an empty minimum supported version. For WebHook, the subject slot holds the
			// validated HTTP headers.
			var template = new TemplateModel(Guid.NewGuid().ToString(), TemplateType.Generic, formatType, request.Name, subject, body, false, string.Empty);

			var createTriggerTemplateTask = triggerRepository.CreateTriggerTemplate(template);

			// Blocks until the repository write completes, so a storage failure is thrown from
			// this call and no response is built.
			createTriggerTemplateTask.GetAwaiter().GetResult();

			var response = new CreateTriggerTemplateResponse
			{
				Template = ConvertFromCoreModel(template)
			};

			return response;
		}

		/// <summary>
		/// Returns the pair to store as (subject, body). For General it is (subject, body) and HTTP
		/// headers must be empty. For WebHook it is (httpHeaders, body), the subject must be empty,
		/// and headers and body must pass the validator unless JSON validation is bypassed.
		/// </summary>
		private static (string subject, string body) ValidateTriggerTemplateData(TemplateFormatType formatType, string body, string subject, string httpHeaders, bool shouldBypassJsonValidation)
		{
			switch (formatType)
			{
				case TemplateFormatType.General:
					if (!string.IsNullOrEmpty(httpHeaders))
					{
						throw new InvalidOperationException("HTTP headers must not be specified for General trigger template");
					}

					return (subject, body);
				case TemplateFormatType.WebHook:
					if (!string.IsNullOrEmpty(subject))
					{
						throw new InvalidOperationException("Subject must not be specified for WebHook trigger template");
					}

					var validationResult = TriggerTemplateValidator.ValidateWebHookTriggerData(httpHeaders, body, shouldBypassJsonValidation);

					if (validationResult.HasErrors)
					{
						// The validator's ToString text becomes the exception message, so every
						// reported error reaches the caller at once.
						throw new InvalidOperationException(validationResult.ToString());
					}

					return (httpHeaders, body);
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {formatType}");
			}
		}

		/// <summary>
		/// Updates only custom templates. The id must exist, and default templates are refused.
		/// Fields left null keep their stored values, and the format type cannot change.
		/// </summary>
		public UpdateTriggerTemplateResponse UpdateTriggerTemplate(UpdateTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			var existingTemplate = triggerRepository.GetTriggerTemplate(request.Id);

			if (existingTemplate == null)
			{
				throw new InvalidOperationException($"Trigger template with id '{request.Id}' does not exist");
			}

			if (existingTemplate.IsDefault)
			{
				throw new InvalidOperationException("Default trigger template could not be updated");
			}

			var templateNewName = existingTemplate.Name;

			// The uniqueness check runs only when the name really changes, so sending the current
			// name again is allowed.
			if (!string.IsNullOrEmpty(request.Name) && existingTemplate.Name != request.Name)
			{
				if (TemplateNameExists(request.Name))
				{
					throw new InvalidOperationException($"A trigger template with name '{request.Name}' already exists");
				}

				templateNewName = request.Name;
			}

			var templateNewBody = request.Body ?? existingTemplate.Body;

			string templateNewSubject;
			string templateNewHttpHeaders;

			switch (existingTemplate.FormatType)
			{
				case TemplateFormatType.General:
					// For General, a null subject keeps the stored one. Any HTTP headers sent are
					// passed through so validation rejects them.
					templateNewSubject = request.Subject ?? existingTemplate.Subject;
					templateNewHttpHeaders = request.HttpHeaders;
					break;
				case TemplateFormatType.WebHook:
					// For WebHook, the stored Subject holds the headers. A null HttpHeaders keeps
					// them, and any subject sent makes validation fail. Example: request {Body =
					// "x"} with stored headers "H" validates ("H", "x") and stores "H" again.
					templateNewSubject = request.Subject;
					templateNewHttpHeaders = request.HttpHeaders ?? existingTemplate.Subject;
					break;
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {existingTemplate.FormatType}");
			}

			var (subject, body) = ValidateTriggerTemplateData(existingTemplate.FormatType, templateNewBody, templateNewSubject, templateNewHttpHeaders, request.DisableJsonValidation);

			// Builds a new model that keeps id, type, format, default flag and minimum version,
			// and replaces only the name, subject and body.
			var newTemplate = new TemplateModel(existingTemplate.TemplateId, existingTemplate.TemplateType, existingTemplate.FormatType, templateNewName, subject, body, existingTemplate.IsDefault, existingTemplate.MinSupportedVersion);

			var updateTriggerTemplateTask = triggerRepository.UpdateTriggerTemplate(newTemplate);

			updateTriggerTemplateTask.GetAwaiter().GetResult();

			var response = new UpdateTriggerTemplateResponse
			{
				Template = ConvertFromCoreModel(newTemplate)
			};

			return response;
		}

		/// <summary>
		/// Deletion is refused for unknown ids, for default templates, and for templates still
		/// referenced by any trigger.
		/// </summary>
		public DeleteTriggerTemplateResponse DeleteTriggerTemplate(DeleteTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			var template = triggerRepository.GetTriggerTemplate(request.Id);

			if (template == null)
			{
				throw new InvalidOperationException($"Trigger template with id '{request.Id}' does not exist");
			}

			if (template.IsDefault)
			{
				throw new InvalidOperationException("Default trigger template could not be deleted");
			}

			var triggerNames = triggerRepository.GetTriggerNamesUsingTemplate(request.Id);

			// The error lists every referencing trigger: a header line, a blank line, then one
			// tab-indented name per line. Example: triggers A and B give "Trigger template 'T' is
			// used in 2 trigger(s):", an empty line, "\tA" and "\tB".
			if (triggerNames.Any())
			{
				var builder = new StringBuilder();

				builder.AppendLine($"Trigger template '{template.Name}' is used in {triggerNames.Count} trigger(s):");
				builder.AppendLine();

				foreach (var triggerName in triggerNames)
				{
					builder.AppendLine($"\t{triggerName}");
				}

				throw new InvalidOperationException(builder.ToString());
			}

			triggerRepository.DeleteTriggerTemplate(template);

			var response = new DeleteTriggerTemplateResponse
			{
				Id = template.TemplateId,
				Name = template.Name
			};

			return response;
		}

		/// <summary>
		/// Loads all templates and compares names exactly, case-sensitively. It is used by both
		/// create and rename.
		/// </summary>
		private bool TemplateNameExists(string name)
		{
			return triggerRepository.GetAllTriggerTemplates().Any(t => t.Name == name);
		}
		/// <summary>
		/// Maps a stored template to its contract form. Source comes from IsDefault, not from
		/// TemplateType. For WebHook templates, Subject carries the stored HTTP headers.
		/// </summary>
		private static Common.Contract.Triggers.Templates.Data.TriggerTemplate ConvertFromCoreModel(TemplateModel coreModel)
		{
			var template = new Common.Contract.Triggers.Templates.Data.TriggerTemplate
			{
				Id = coreModel.TemplateId,
				Name = coreModel.Name,
				Type = ConvertFromCoreModel(coreModel.FormatType),
				Source = coreModel.IsDefault ? TriggerTemplateSource.Default : TriggerTemplateSource.Custom,
				Subject = coreModel.Subject,
				Body = coreModel.Body,
			};

			return template;
		}
		/// <summary>
		/// Maps the storage format enum to the contract enum. Any value other than General or
		/// WebHook throws.
		/// </summary>
		private static TriggerTemplateType ConvertFromCoreModel(TemplateFormatType coreTemplateFormatType)
		{
			switch (coreTemplateFormatType)
			{
				case TemplateFormatType.General:
					return TriggerTemplateType.General;
				case TemplateFormatType.WebHook:
					return TriggerTemplateType.WebHook;
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {coreTemplateFormatType}");
			}
		}
		/// <summary>
		/// The inverse of the mapping above, used when creating templates. Unknown contract types
		/// throw NotSupportedException.
		/// </summary>
		private static TemplateFormatType ConvertToCoreTemplateFormatType(TriggerTemplateType templateType)
		{
			switch (templateType)
			{
				case TriggerTemplateType.General:
					return TemplateFormatType.General;
				case TriggerTemplateType.WebHook:
					return TemplateFormatType.WebHook;
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {templateType}");
			}
		}

		/// <summary>
		/// Returns null, and logs a warning, when the id is unknown. Any other failure is logged
		/// and rethrown with its original stack.
		/// </summary>
		public IncidentTriggerDetails GetIncidentTriggerDetails(Guid triggerId)
		{
			try
			{
				EnsurePublicConfigLoaded();

				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					log.Warn($"GetIncidentTriggerDetails: Trigger with {triggerId} ID wasn't found");
					return null;
				}
				else
				{
					log.Debug($"GetIncidentTriggerDetails: Trigger with {triggerId} ID was found");

					// The config element is converted once; most result fields are copied from
					// this core model.
					var converted = trigger.ConfigElement.ToCoreModel();

					var scope = CalnoRix.ZalriVio.Client.TriggerScope.CreateForTriggerEdit(trigger.ConfigElement, mCustomer);
					// The filter is stored as XML. It is parsed into a descriptor tree here and
					// then flattened into contract filter nodes for the trigger's table.
					var filterRoot = FilterNodeDescriptor.FromXml(converted.Filter);
					var result = new IncidentTriggerDetails()
					{
						Enabled = converted.Enabled,
						IsCommon = converted.IsCommon,
						TableName = converted.TableName,
						TriggerId = converted.TriggerId,
						Description = converted.Description,
						TriggerName = converted.TriggerName,
						TriggerType = IncidentRulesExtensions.GetIncidentTriggerType(trigger.ConfigElement),
						CreationTime = converted.CreationTime,
						LastModifiedTime = converted.LastModifiedTime,
						MinTimeBetweenIncidents = converted.MinTimeBetweenIncidents,
						IncidentScheduleId = converted.IncidentScheduleId,
						FilterNodes = IncidentFuilterHelper.BuildFilterNodes(converted.TableName, filterRoot),
						Actions = converted.Actions.Convert(),
						AdvancedTriggerSettings = converted.AdvancedTriggerSettings.Convert(converted.TableName),
						TriggerScheduleSettings = converted.TriggerScheduleSettings.Convert(),
						TriggerStressRecordSettings = converted.TriggerStressRecordSettings.Convert(),
						ComputerDownProperties = converted.ComputerDownProperties.Convert(),
						SessionStateChangedProperties = converted.SessionStateChangedProperties.Convert()

					};

					// Scope is built from the stored element and mCustomer, and its ordered
					// inclusion and exclusion lists become the contract folder lists.
					result.Scope = new Common.Contract.Triggers.Data.TriggerScope() { IncludedFolders = scope.OrderedInclusions, ExcludedFolders = scope.OrderedExclusions };

					return result;
				}
			}
			catch (Exception exception)
			{
				log.Error("GetIncidentTriggerDetails operation failed", exception);
				throw;
			}
		}

		/// <summary>
		/// EnsurePublicConfigLoaded runs outside the try, so its failures are not logged by this
		/// method.
		/// </summary>
		public List<Common.Contract.Triggers.Data.IncidentTrigger> GetIncidentTriggers(GetIncidentTriggersRequest request)
		{
			EnsurePublicConfigLoaded();

			try
			{
				var triggers = AlertsFactory.Current.triggersCollection.ToList()
					.Select(t => t.ConfigElement);

				if (!string.IsNullOrWhiteSpace(request.Path))
				{
					// The path must equal the trigger's folder path, compared case-insensitively
					// with the invariant culture.
					triggers = triggers
						.Where(t => request.Path.Equals(t.TriggerPath.GetFolderPath(), StringComparison.InvariantCultureIgnoreCase));
				}

				// Enabled, type and source filters run after conversion because those values are
				// read from the contract model.
				var result = triggers
				.Select(PowerShellDataExtensions.Convert);

				if (request.IsEnabled != null)
					result = result.Where(f => f.Enabled == request.IsEnabled);

				if (request.Type != null)
					result = result.Where(f => f.Type == request.Type);

				// Custom keeps triggers whose IsCommon is false and BuiltIn keeps those where it
				// is true. Any other source value leaves the list unfiltered.
				if (request.Source != null)
				{
					switch (request.Source)
					{
						case IncidentTriggerSourceType.Custom:
							result = result.Where(f => f.IsCommon == false);
							break;

						case IncidentTriggerSourceType.BuiltIn:
							result = result.Where(f => f.IsCommon == true);
							break;
					}
				}

				// The query is deferred, so conversion and filter errors happen at this ToList,
				// inside the try, and are logged.
				return result.ToList();
			}
			catch (Exception exception)
			{
				log.Error("GetIncidentTriggers operation failed", exception);
				throw;
			}
		}

		/// <summary>
		/// The trigger name must be unused by any trigger. The table name and incident type are
		/// resolved before anything is created, so an unsupported trigger type or an invalid record
		/// type fails early.
		/// </summary>
		public async Task<AddIncidentTriggerResponse> AddIncidentTrigger(AddIncidentTriggerRequest request)
		{
			return await Task.Run(() =>
			{
				var permission = new Auth(mInputId, mSessionId);
				if (!permission.has_add_rule_trigger_permission())
					throw new InvalidOperationException("You do not have permission to perform the action");

				var existingRule = IncidentFactory.Instance.GetTriggerByName(request.TriggerName);
				if (existingRule != null)
				{
					throw new ArgumentException($"Trigger with name '{request.TriggerName}' already exist");
				}

				var tableName = GetTableName(request);
				var incidentType = GetEnumFromType(request);
				var enable = request.IsEnabled;

				var templateInfo = GetTriggerTemplateBodyAndSubject(request.TriggerTemplateId);

				// Only the first filter node is built, against the resolved table. An empty list
				// gives no filter.
				var filterNodeDescriptor = request.FilterNodes.Count > 0 ? request.FilterNodes[0].Build(tableName) : null;
				var triggerScopes = TriggerScopeExtensions.GetTriggerScopes(
					request.Scope.IncludedFolders,
					request.Scope.ExcludedFolders);

				// Each supported type calls its own factory method. Stress and advanced triggers
				// also pass their converted consecutive-streak settings, and scheduled triggers
				// pass the recurrence schedule name.
				var incidentRule = request.TriggerType switch
				{
					IncidentTriggerType.WindowsEvent
						=> IncidentTriggerFactory.Instance.CreateEventTrigger(
							request,
							tableName,
							incidentType,
							triggerScopes,
							filterNodeDescriptor,
							enable,
							templateInfo.bodyTemplate,
							templateInfo.subjectTemplate),
					IncidentTriggerType.StressLevel
						=> IncidentTriggerFactory.Instance.CreateStressRecordTrigger(
							request,
							tableName,
							incidentType,
							triggerScopes,
							Convert(request.TriggerStressRecordSettings.ConsecutiveStreak),
							filterNodeDescriptor,
							enable,
							templateInfo.bodyTemplate,
							templateInfo.subjectTemplate),
					IncidentTriggerType.Advanced
						=> IncidentTriggerFactory.Instance.CreateAdvancedStressRecordTrigger(
							request,
							tableName,
							incidentType,
							triggerScopes,
							Convert(request.AdvancedTriggerSettings.ConsecutiveStreak),
							filterNodeDescriptor,
							enable,
							templateInfo.bodyTemplate,
							templateInfo.subjectTemplate),
					IncidentTriggerType.Scheduled
						=> IncidentTriggerFactory.Instance.CreateTriggerScheduleTrigger(
							request,
							tableName,
							incidentType,
							triggerScopes,
							filterNodeDescriptor,
							enable,
							templateInfo.bodyTemplate,
							templateInfo.subjectTemplate,
							request.TriggerScheduleSettings.RecurrenceScheduleName),
					_ => null
				};

				// API and escalation authorization are cleared on every trigger created here
				// before it is saved.
				incidentRule.ApiAuthorization = null;
				incidentRule.AuthorizationType = string.Empty;
				incidentRule.EscalationApiAuthorization = null;
				incidentRule.EscalationAuthorizationType = string.Empty;

				IncidentFactory.Instance.SaveTrigger(incidentRule);

				return new AddIncidentTriggerResponse()
				{
					TriggerId = new Guid(incidentRule.Id),
					TriggerUri = incidentRule.Uri,
					TriggerName = incidentRule.DisplayName
				};
			});

		}

		/// <summary>
		/// The trigger must exist. A new name must not belong to a different trigger; ids are
		/// compared case-insensitively, so keeping the trigger's own name passes. The update
		/// permission is checked only when a template id is given.
		/// </summary>
		public async Task UpdateIncidentTrigger(Guid triggerId, UpdateIncidentTriggerRequest request)
		{
			await Task.Run(async () =>
			{
				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					throw new ArgumentException($"Trigger '{triggerId}' wasn't found");
				}

				if (request.TriggerName != null)
				{
					if (IncidentFactory.Instance.GetTriggerByName(request.TriggerName) is { } existingRule &&
						!string.Equals(triggerId.ToString(), existingRule.Id, StringComparison.InvariantCultureIgnoreCase))
					{
						throw new ArgumentException($"Trigger with name '{request.TriggerName}' already exist");
					}
				}

				if (request.TriggerTemplateId != null)
				{
					var permission = new Auth(mInputId, mSessionId);
					if (!permission.has_update_rule_trigger_permission(triggerId.ToString()))
						throw new InvalidOperationException("You do not have permission to perform the action");
				}

				// Without a template id this yields a pair of nulls, and the false template flag
				// passed to the refresh below goes with it.
				var templateInfo = await GetUpdatedTriggerTemplateInfo(triggerId, request);

				FilterNodeDescriptor filterNodeDescriptor = GetFilterNodeToUpdate(request);

				// A scope is built only when the request has one; otherwise null is passed in its
				// place.
				var result = IncidentTriggerFactory.Instance.RefreshIncidentTrigger(
					trigger.ConfigElement,
					request.TriggerName,
					request.Description,
					request.Enabled,
					request.MinTimeBetweenIncidents,
					request.IncidentScheduleId,
					request.Scope != null ? CalnoRix.ZalriVio.Client.TriggerScope.CreateForTriggerEdit(request.Scope.IncludedFolders, request.Scope.ExcludedFolders, mCustomer) : null,
					filterNodeDescriptor,
					request.TriggerTemplateId != null,
					templateInfo.subjectTemplate,
					templateInfo.bodyTemplate);

				// The element is saved only when the refresh reports a change, so a request that
				// changes nothing writes nothing.
				if (result.WasAnyChanged)
				{
					IncidentFactory.Instance.UpdateConfigElement(trigger.ConfigElement);
				}
			});
		}

		/// <summary>
		/// Returns one status per input id, in input order, in an array as long as the input. Each
		/// id is handled in its own try, so one failure is logged and recorded without stopping the
		/// rest. Duplicate ids each get their own entry.
		/// </summary>
		public async Task<IncidentTriggerUpdateStatusResponse[]> ToggleIncidentTrigger(Guid[] triggerIds, bool enabled)
		{
			return await Task.Run(() =>
			{
				var result = new IncidentTriggerUpdateStatusResponse[triggerIds.Length];
				var count = 0;

				foreach (var triggerId in triggerIds)
				{
					try
					{

						if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
						{
							result[count] = new IncidentTriggerUpdateStatusResponse(triggerId, "trigger was not found");
						}
						else
						{
							// Only the enabled flag is passed to the refresh. Saving happens only
							// when it changed; otherwise the status says no changes were made.
							var refreshResult = IncidentTriggerFactory.Instance.RefreshIncidentTrigger(trigger.ConfigElement, enabled: enabled);

							if (refreshResult.WasAnyChanged)
							{
								IncidentFactory.Instance.UpdateConfigElement(trigger.ConfigElement);

								result[count] = new IncidentTriggerUpdateStatusResponse(triggerId);
							}
							else
							{
								result[count] = new IncidentTriggerUpdateStatusResponse(triggerId, "no changes were made");
							}
						}
					}
					catch (Exception ex)
					{
						GC.NotifyLogger.Log(ex, $"ToggleIncidentTrigger for {triggerId} failed");
						result[count] = new IncidentTriggerUpdateStatusResponse(triggerId, ex.Message);
					}

					// The counter advances for every id, including failed ones, so result[i]
					// always belongs to triggerIds[i].
					count++;
				}

				return result;
			});
		}

		/// <summary>
		/// Returns the subject and body of the chosen template when a template id is given, and a
		/// pair of nulls otherwise.
		/// </summary>
		private async Task<(string subjectTemplate, string bodyTemplate)> GetUpdatedTriggerTemplateInfo(Guid triggerId, UpdateIncidentTriggerRequest request)
		{
			if (request.TriggerTemplateId != null)
			{
				return await GetTriggerTemplateBodyAndSubject(
										request.TriggerTemplateId,
										triggerId);
			}
			return default;
		}

		/// <summary>
		/// The trigger object stays in hand after removal, so its name, path and URI can still be
		/// read for the response.
		/// </summary>
		public async Task<RemoveIncidentTriggerResponse> RemoveIncidentTrigger(Guid triggerId)
		{
			return await Task.Run(() =>
			{
				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					throw new ArgumentException($"Trigger '{triggerId}' wasn't found");
				}

				IncidentFactory.Instance.RemoveTrigger(trigger.ConfigElement);

				// The path joins the special-tree root folder and the trigger's path with a
				// backslash. Example: root R and path a\b give R\a\b.
				string triggerPath = string.Format(@"{0}\{1}", Misc._SpecialTree_RootFolder, trigger.ConfigElement.TriggerPath.Path);

				return new RemoveIncidentTriggerResponse()
				{
					Name = trigger.ConfigElement.DisplayName,
					TriggerPath = triggerPath,
					TriggerUri = trigger.ConfigElement.Uri,
					Id = triggerId
				};
			});
		}
		/// <summary>
		/// Returns null, and logs a warning, when the trigger id is unknown. Otherwise it returns
		/// the trigger's actions converted from the core model.
		/// </summary>
		public List<TriggerAction> GetIncidentTriggerActions(Guid triggerId)
		{
			EnsurePublicConfigLoaded();

			if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
			{
				log.Warn($"GetIncidentTriggerActions: Trigger with {triggerId} ID wasn't found");
				return null;
			}

			log.Debug($"GetIncidentTriggerActions: Trigger with {triggerId} ID was found");

			return trigger.ConfigElement.ToCoreModel().Actions.Convert();
		}

		/// <summary>
		/// Builds the action conditions, adds the action to the trigger's element, then always
		/// saves the element.
		/// </summary>
		public async Task AddIncidentTriggerAction(Guid triggerId, AddTriggerActionRequest request)
		{
			await Task.Run(() =>
			{
				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					throw new ArgumentException($"Trigger '{triggerId}' wasn't found");
				}

				var actionCondition = BuildTriggerActionConditions(request.Conditions);

				IncidentTriggerFactory.Instance.AddAction(
					trigger.ConfigElement,
					request.Body,
					request.Enabled,
					actionCondition,
					request.Name,
					request.Subject);

				IncidentFactory.Instance.UpdateConfigElement(trigger.ConfigElement);
			});
		}

		/// <summary>
		/// The action id is passed as a string to the refresh. Unlike trigger updates, the element
		/// is saved every time, even if nothing changed.
		/// </summary>
		public async Task UpdateIncidentTriggerAction(Guid triggerId, Guid triggerActionId, UpdateTriggerActionRequest request)
		{
			await Task.Run(() =>
			{
				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					throw new ArgumentException($"Trigger '{triggerId}' wasn't found");
				}

				var actionCondition = BuildTriggerActionConditions(request.Conditions);

				IncidentTriggerFactory.Instance.RefreshIncidentTriggerAction(
					trigger.ConfigElement,
					triggerActionId.ToString(),
					request.Body,
					request.Enabled,
					actionCondition,
					request.Name,
					request.Subject);

				IncidentFactory.Instance.UpdateConfigElement(trigger.ConfigElement);
			});
		}

		/// <summary>
		/// The response leaves ActionFriendlyName null; only the ids and the trigger name are
		/// filled in.
		/// </summary>
		public async Task<RemoveIncidentTriggerActionResponse> RemoveIncidentTriggerAction(Guid triggerId, Guid actionId)
		{
			return await Task.Run(() =>
			{
				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
				{
					throw new ArgumentException($"Trigger '{triggerId}' wasn't found");
				}

				IncidentFactory.Instance.RemoveAction(trigger.ConfigElement, actionId.ToString());

				return new RemoveIncidentTriggerActionResponse()
				{
					ActionFriendlyName = null,
					ActionId = actionId,
					TriggerName = trigger.ConfigElement.DisplayName,
					TriggerId = triggerId,
				};
			});
		}

		/// <summary>
		/// Maps each supported trigger type to the table it filters. Record-based types look the
		/// table up by entity type; the others use fixed table names. Unsupported types throw
		/// NotSupportedException.
		/// </summary>
		private static string GetTableName(AddIncidentTriggerRequest request)
		{
			string tableName;

			switch (request.TriggerType)
			{
				case IncidentTriggerType.StressLevel:
					{
						// Stress-level triggers reject the AlwaysCalculate record type before any
						// table lookup.
						if (request.TriggerStressRecordSettings.TriggerStressRecordType == IncidentTriggerRecordType.AlwaysCalculate)
							throw new ArgumentException($"Record type cannot be {IncidentTriggerRecordType.AlwaysCalculate} for {request.TriggerType} trigger types");
						tableName = IncidentsEntitiesCollection.Current.GetTableNameByEntityType(request.TriggerStressRecordSettings.TriggerStressRecordType.Convert());
					}
					break;
				case IncidentTriggerType.Scheduled:
					{
						tableName = IncidentsEntitiesCollection.Current.GetTableNameByEntityType(request.TriggerScheduleSettings.TriggerRecordType.Convert());
					}
					break;
				case IncidentTriggerType.Advanced:
					tableName = IncidentsEntitiesCollection.Current.GetTableNameByEntityType(request.AdvancedTriggerSettings.TriggerStressRecordType.Convert());
					break;
				case IncidentTriggerType.WindowsEvent:
					tableName = "Events";
					break;
				case IncidentTriggerType.MachineDown:
					tableName = "Computers";
					break;
				case IncidentTriggerType.Process:
				case IncidentTriggerType.ProcessCrash:
					tableName = "Processes";
					break;
				case IncidentTriggerType.UserLoggedOff:
				case IncidentTriggerType.UserLoggedOn:
				case IncidentTriggerType.SessionStateChanged:
					tableName = "Sessions";
					break;
				default:
					throw new NotSupportedException($"Triggers of {request.TriggerType} type are not supported");
			}

			// An entity-type lookup that gives an empty or whitespace name is rejected with
			// ArgumentException.
			if (string.IsNullOrWhiteSpace(tableName))
				throw new ArgumentException("Table name weren't found by passed parameters");

			return tableName;
		}

		/// <summary>
		/// Stress-level and advanced triggers take their incident type from the record type.
		/// Scheduled triggers always map to TriggerSchedule, whatever their record type.
		/// </summary>
		private static eIncidentType GetEnumFromType(AddIncidentTriggerRequest request)
		{
			switch (request.TriggerType)
			{
				case IncidentTriggerType.StressLevel:
					return request.TriggerStressRecordSettings.TriggerStressRecordType.Convert2();
				case IncidentTriggerType.Advanced:
					return request.AdvancedTriggerSettings.TriggerStressRecordType.Convert2();
				case IncidentTriggerType.WindowsEvent:
					return eIncidentType.Event;
				case IncidentTriggerType.MachineDown:
					return eIncidentType.ComputerDown;
				case IncidentTriggerType.Process:
					return eIncidentType.ProcessMessage;
				case IncidentTriggerType.ProcessCrash:
					return eIncidentType.ProcessCrash;
				case IncidentTriggerType.UserLoggedOff:
					return eIncidentType.SessionDisconnected;
				case IncidentTriggerType.UserLoggedOn:
					return eIncidentType.SessionLogon;
				case IncidentTriggerType.SessionStateChanged:
					return eIncidentType.SessionStateChanged;
				case IncidentTriggerType.Scheduled:
					return eIncidentType.TriggerSchedule;
				default:
					throw new NotSupportedException($"Triggers of {request.TriggerType} type are not supported");
			}
		}



	}
}
