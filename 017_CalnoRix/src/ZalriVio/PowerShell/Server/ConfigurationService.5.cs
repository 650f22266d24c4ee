/*
 * Serves the trigger-template and incident-trigger operations of the PowerShell configuration
 * service. Template calls read and write TemplateModel records through triggerRepository. They map
 * between the contract's General/WebHook types and the stored Html/Json format types, and create
 * and update share one validation step. Incident-trigger calls read the live triggers in
 * AlertsFactory.Current.triggersCollection. Adding builds an export rule plus a trigger
 * configuration and registers both with consoleEngine, while updating and toggling go through
 * BuildIncidentTriggerUpdateAsync, after which the caller deletes the export rule under the
 * trigger's old name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Core.Auxiliary;
using ZalriVio.Core.PowerShellServer;
using ZalriVio.Core.PowerShellServer.ConfigurationService;
using ZalriVio.Core.PowerShellServer.ConfigurationService.Triggers;
using ZalriVio.PowerShell.Common.Contract.SchoduledOverview;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.BuildIn;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using FolderTreeSync;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Contracts;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVioLib;
using CalnoRix.ZalriVioLib.BuiltInTriggers;
using IncidentTrigger = ZalriVio.PowerShell.Common.Contract.Triggers.Data.IncidentTrigger;
using TriggerScope = CalnoRix.ZalriVio.Client.TriggerScope;

namespace ZalriVio.PowerShell.Server
{
	public partial class ConfigurationService : SecuredBasePowerShellService<PowerShell.Configuration.IConfigurationService>,
		PowerShell.Common.Interfaces.ICloudConnectionService,
		PowerShell.Common.Interfaces.IPowershellService,
		PowerShell.Common.Interfaces.IEucConnectionService,
		PowerShell.Common.Interfaces.IOrganizationSettingsService,
		PowerShell.Common.Interfaces.ISitesService,
		PowerShell.Common.Interfaces.ITriggerSchedulesService,
		PowerShell.Common.Interfaces.ITriggerTemplatesService,
		PowerShell.Common.Interfaces.IIncidentTriggerService,
		PowerShell.Common.Interfaces.ISharedCredentialaService,
		PowerShell.Common.Interfaces.IExportRuleService,
		PowerShell.Configuration.IConfigurationService,
		PowerShell.Common.Interfaces.IPermissionsService,
		PowerShell.Common.Interfaces.IBuiltInSyncService,
		PowerShell.Common.Interfaces.IAgentSettingsService,
		PowerShell.Common.Interfaces.IGpuMonitoringService
	{
		/// <summary>
		/// Applies each set filter in turn, so the filters combine with AND and a request with none
		/// set returns every template; for example Source=Custom with Type=WebHook yields only
		/// non-default templates stored as Json.
		/// </summary>
		public PowerShell.Common.Contract.Triggers.Templates.GetTriggerTemplatesResponse GetTriggerTemplates(
			PowerShell.Common.Contract.Triggers.Templates.GetTriggerTemplatesRequest request)
		{
			var templates = triggerRepository.GetAllTriggerTemplates();

			// Source is matched through IsDefault: Builtin keeps templates with IsDefault true,
			// any other source value keeps those with IsDefault false.
			if (request.Source.HasValue)
				templates = templates.Where(t => t.IsDefault == (request.Source == TriggerTemplateSource.Builtin));

			if (request.Type.HasValue)
				templates = templates.Where(t => ToTemplateType(t.FormatType) == request.Type);

			if (!string.IsNullOrEmpty(request.Name))
				templates = templates.Where(t => t.Name.Equals(request.Name, StringComparison.OrdinalIgnoreCase));

			if (!string.IsNullOrEmpty(request.TemplateId))
				templates = templates.Where(t => t.TemplateId == request.TemplateId);

			return new PowerShell.Common.Contract.Triggers.Templates.GetTriggerTemplatesResponse
			{
				Templates = templates.Select(MapTemplate).ToList()
			};
		}

		/// <summary>
		/// Requires the configure permission, rejects a duplicate name, validates the content for
		/// the requested type, then stores and returns the new template.
		/// </summary>
		public PowerShell.Common.Contract.Triggers.Templates.CreateTriggerTemplateResponse CreateTriggerTemplate(
			PowerShell.Common.Contract.Triggers.Templates.CreateTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			// The uniqueness check ignores case, so "Alerts" is rejected when "alerts" already
			// exists.
			if (TemplateNameExists(request.Name))
				throw new InvalidOperationException($"A trigger template with name '{request.Name}' already exists");

			// The type is converted before validation, so an unsupported Type throws before
			// anything is stored.
			var formatType = ToTemplateFormatType(request.Type);
			(var achievedSubject, var achievedBody) = ValidateTemplateContent(
				formatType,
				request.Body,
				request.Subject,
				request.HttpHeaders,
				request.DisableJsonValidation);

			// Each created template gets a fresh GUID id and IsDefault false, so it is always
			// reported as a Custom source; MinSupportedVersion is left empty.
			var templateModel = new TemplateModel(
				Guid.NewGuid().ToString(),
				TemplateType.Trigger,
				formatType,
				request.Name,
				achievedSubject,
				achievedBody,
				false,
				string.Empty);

			// The repository call is asynchronous and is waited on synchronously here, so storage
			// errors surface from this method.
			triggerRepository.CreateTriggerTemplate(templateModel).GetAwaiter().GetResult();

			return new PowerShell.Common.Contract.Triggers.Templates.CreateTriggerTemplateResponse
			{
				Template = MapTemplate(templateModel)
			};
		}

		/// <summary>
		/// Enforces the per-format field rules and returns the pair to store as Subject and Body.
		/// For Json the returned "subject" is the HTTP header text, so webhook templates keep their
		/// headers in the Subject slot.
		/// </summary>
		private static (string achievedSubject, string achievedBody) ValidateTemplateContent(
			TemplateFormatType templateType,
			string body,
			string subject,
			string httpHeaders,
			bool disableJsonValidation)
		{
			switch (templateType)
			{
				case TemplateFormatType.Html:
					// General (Html) templates carry a subject and must have no HTTP headers.
					if (!string.IsNullOrEmpty(httpHeaders))
						throw new InvalidOperationException("HTTP headers must not be specified for General trigger template");
					return (subject, body);

				case TemplateFormatType.Json:
					// WebHook (Json) templates must have no subject, because the Subject slot is
					// reused for headers.
					if (!string.IsNullOrEmpty(subject))
						throw new InvalidOperationException("Subject must not be specified for WebHook trigger template");

					// The validator checks headers and body together, and disableJsonValidation is
					// passed through to it; any error is rethrown as the exception message.
					var validationResult = TriggerTemplateValidator.ValidateWebHookTriggerData(httpHeaders, body, disableJsonValidation);
					if (validationResult.HasErrors)
						throw new InvalidOperationException(validationResult.ToString());

					return (httpHeaders, body);

				default:
					throw new NotSupportedException($"Trigger template type is not supported: {templateType}");
			}

		}

		/// <summary>
		/// Loads the existing template, refuses missing or built-in ones, merges request fields
		/// over stored ones, revalidates, and saves under the same id.
		/// </summary>
		public PowerShell.Common.Contract.Triggers.Templates.UpdateTriggerTemplateResponse UpdateTriggerTemplate(
			PowerShell.Common.Contract.Triggers.Templates.UpdateTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			var itemToUpdate = triggerRepository.GetTriggerTemplate(request.Id);
			if (itemToUpdate == null)
				throw new InvalidOperationException($"Trigger template with id '{request.Id}' does not exist");

			if (itemToUpdate.IsDefault)
				throw new InvalidOperationException("Default trigger template could not be updated");

			var newName = itemToUpdate.Name;

			// A rename happens only when a non-empty name differs from the current one; an empty
			// or null Name keeps the stored name.
			if (!string.IsNullOrEmpty(request.Name) && itemToUpdate.Name != request.Name)
			{
				if (TemplateNameExists(request.Name))
					throw new InvalidOperationException($"A trigger template with name '{request.Name}' already exists");

				newName = request.Name;
			}

			// A null Body keeps the stored body, but an empty string replaces it.
			var body = request.Body ?? itemToUpdate.Body;

			string subject;
			string httpHeaders;
			// The merge follows the stored format, not a requested one, because the format of an
			// existing template cannot change.
			switch (itemToUpdate.FormatType)
			{
				case TemplateFormatType.Html:
					// For Html, a null subject keeps the stored one, and headers come only from
					// the request, so any supplied headers fail validation.
					subject = request.Subject ?? itemToUpdate.Subject;
					httpHeaders = request.HttpHeaders;
					break;

				case TemplateFormatType.Json:
					// For Json, the stored Subject holds the headers, so headers fall back to it;
					// the request subject is used as given, and a non-empty one fails validation.
					subject = request.Subject;
					httpHeaders = request.HttpHeaders ?? itemToUpdate.Subject;
					break;

				default:
					throw new NotSupportedException($"Trigger template type is not supported: {itemToUpdate.FormatType}");
			}

			(var achievedSubject, var achievedBody) = ValidateTemplateContent(
				itemToUpdate.FormatType,
				body,
				subject,
				httpHeaders,
				request.DisableJsonValidation);

			// Id, template type, format, IsDefault and MinSupportedVersion are copied from the
			// stored template; only name, subject and body can change.
			var templateModel = new TemplateModel(
				itemToUpdate.TemplateId,
				itemToUpdate.TemplateType,
				itemToUpdate.FormatType,
				newName,
				achievedSubject,
				achievedBody,
				itemToUpdate.IsDefault,
				itemToUpdate.MinSupportedVersion);

			triggerRepository.UpdateTriggerTemplate(templateModel).GetAwaiter().GetResult();

			return new PowerShell.Common.Contract.Triggers.Templates.UpdateTriggerTemplateResponse
			{
				Template = MapTemplate(templateModel)
			};
		}

		/// <summary>
		/// Deletes a custom template only when no trigger still uses it; otherwise the exception
		/// lists every trigger that uses it.
		/// </summary>
		public PowerShell.Common.Contract.Triggers.Templates.DeleteTriggerTemplateResponse DeleteTriggerTemplate(
			PowerShell.Common.Contract.Triggers.Templates.DeleteTriggerTemplateRequest request)
		{
			CheckConfigureIncidentTriggersPermission();

			var itemToDelete = triggerRepository.GetTriggerTemplate(request.Id);
			if (itemToDelete == null)
				throw new InvalidOperationException($"Trigger template with id '{request.Id}' does not exist");

			if (itemToDelete.IsDefault)
				throw new InvalidOperationException("Default trigger template could not be deleted");

			var triggernamesUsingTemplate = triggerRepository.GetTriggerNamesUsingTemplate(request.Id);

			if (triggernamesUsingTemplate.Any())
			{
				var stringBuilder = new StringBuilder();
				// The message gives the count and then each trigger name on its own tab-indented
				// line, for example two names produce a header, a blank line and two indented
				// lines.
				stringBuilder.AppendLine($"Trigger template '{itemToDelete.Name}' is used in {triggernamesUsingTemplate.Count} trigger(s):");
				stringBuilder.AppendLine();
				foreach (var triggerName in triggernamesUsingTemplate)
					stringBuilder.AppendLine("\t" + triggerName);

				throw new InvalidOperationException(stringBuilder.ToString());
			}

			triggerRepository.DeleteTriggerTemplate(itemToDelete);

			// The response echoes the id and name of the deleted template.
			return new PowerShell.Common.Contract.Triggers.Templates.DeleteTriggerTemplateResponse
			{
				Id = itemToDelete.TemplateId,
				Name = itemToDelete.Name
			};
		}

		/// <summary>
		/// Reloads all templates on each call and compares names ignoring case.
		/// </summary>
		private bool TemplateNameExists(string name)
		{
			return triggerRepository.GetAllTriggerTemplates()
				.Any(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Converts a stored model to the contract; for WebHook templates the Subject property
		/// carries the stored HTTP headers.
		/// </summary>
		private static TriggerTemplate MapTemplate(TemplateModel model)
		{
			return new TriggerTemplate
			{
				Id = model.TemplateId,
				Name = model.Name,
				Type = ToTemplateType(model.FormatType),
				Source = model.IsDefault ? TriggerTemplateSource.Builtin : TriggerTemplateSource.Custom,
				Subject = model.Subject,
				Body = model.Body
			};
		}

		/// <summary>
		/// Inverse of ToTemplateFormatType: Html maps to General and Json maps to WebHook.
		/// </summary>
		private static TriggerTemplateType ToTemplateType(TemplateFormatType itemType)
		{
			switch (itemType)
			{
				case TemplateFormatType.Html: return TriggerTemplateType.General;
				case TemplateFormatType.Json: return TriggerTemplateType.WebHook;
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {itemType}");
			}
		}

		private static TemplateFormatType ToTemplateFormatType(TriggerTemplateType itemType)
		{
			switch (itemType)
			{
				case TriggerTemplateType.General: return TemplateFormatType.Html;
				case TriggerTemplateType.WebHook: return TemplateFormatType.Json;
				default:
					throw new NotSupportedException($"Trigger template type is not supported: {itemType}");
			}
		}

		/// <summary>
		/// Returns null for an unknown id rather than throwing; any other failure is logged and
		/// rethrown.
		/// </summary>
		public IncidentTriggerDetails GetIncidentTriggerDetails(Guid triggerId)
		{
			try
			{
				// The public configuration must be loaded before the trigger collection is read.
				EnsurePublicConfigLoaded();

				if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var cloudTrigger))
				{
					log.Warn($"GetIncidentTriggerDetails: Trigger with {triggerId} ID wasn't found");
					return null;
				}
				else
				{
					log.Debug($"GetIncidentTriggerDetails: Trigger with {triggerId} ID was found");
				}

				var incidentTriggerConfig = cloudTrigger.ConfigElement.ToCoreModel();

				// The scope is built from the trigger element with the engine to obtain ordered
				// folder inclusions and exclusions.
				var triggerScope = TriggerScope.CreateForTriggerEdit(cloudTrigger.ConfigElement, consoleEngine);

				// The stored filter is XML; it is parsed into a node tree and then converted to
				// contract nodes for the trigger's table.
				var filterTreeData = FilterNodeDescriptor.FromXml(incidentTriggerConfig.Filter);
				return new IncidentTriggerDetails
				{
					Enabled = incidentTriggerConfig.Enabled,
					IsCommon = incidentTriggerConfig.IsCommon,
					TableName = incidentTriggerConfig.TableName,
					TriggerId = incidentTriggerConfig.TriggerId,
					Description = incidentTriggerConfig.Description,
					TriggerName = incidentTriggerConfig.TriggerName,
					TriggerType = TriggerMapper.ToIncidentTriggerType(cloudTrigger.ConfigElement),
					CreationTime = incidentTriggerConfig.CreationTime,
					LastModifiedTime = incidentTriggerConfig.LastModifiedTime,
					MinTimeBetweenIncidents = incidentTriggerConfig.MinTimeBetweenIncidents,
					IncidentScheduleId = incidentTriggerConfig.IncidentScheduleId,
					FilterNodes = TriggerFilterConverter2.BuildFilterNodes(incidentTriggerConfig.TableName, filterTreeData),
					Scope = new PowerShell.Common.Contract.Triggers.Data.TriggerScope
					{
						IncludedFolders = triggerScope.OrderedInclusions,
						ExcludedFolders = triggerScope.OrderedExclusions,
					},
					Actions = TriggerMapper.ToTriggerActionContracts(incidentTriggerConfig.Actions),
					AdvancedTriggerSettings = TriggerMapper.ToAdvancedTriggerSettingsContract(incidentTriggerConfig.AdvancedTriggerSettings, incidentTriggerConfig.TableName),
					TriggerScheduleSettings = TriggerMapper.ToScheduleTriggerSettingsContract(incidentTriggerConfig.TriggerScheduleSettings),
					TriggerStressRecordSettings = TriggerMapper.ToStressRecordTriggerSettingsContract(incidentTriggerConfig.TriggerStressRecordSettings),
					ComputerDownProperties = TriggerMapper.ToComputerDownPropertiesContract(incidentTriggerConfig.ComputerDownProperties),
					SessionStateChangedProperties = TriggerMapper.ToSessionStateChangedPropertiesContract(incidentTriggerConfig.SessionStateChangedProperties)
				};
			}
			catch (Exception e)
			{
				log.Error("GetIncidentTriggerDetails operation failed", e);
				throw;
			}
		}

		/// <summary>
		/// Lists triggers as summaries, narrowed by folder path, enabled state, type and source
		/// when each is given.
		/// </summary>
		public List<IncidentTrigger> GetIncidentTriggers(GetIncidentTriggersRequest request)
		{
			EnsurePublicConfigLoaded();

			try
			{
				// The collection is copied with ToList before the rest of the query runs over the
				// copy.
				var incidentTriggerConfigsEnumerable = AlertsFactory.Current.triggersCollection.ToList().Select(p => p.ConfigElement);

				if (!string.IsNullOrWhiteSpace(request.Path))
				{
					// The folder filter is an exact comparison against the trigger's Folder value.
					incidentTriggerConfigsEnumerable = incidentTriggerConfigsEnumerable.Where(p => p.Folder == request.Path);
				}

				// A trigger counts as enabled only when AlertStatus equals 1; Global or Local
				// comes from IsGlobalTrigger, and the Id string is parsed with Guid.Parse.
				var incidentTriggers = incidentTriggerConfigsEnumerable.Select(p => new IncidentTrigger
				{
					Description = p.Description,
					FolderId = p.Folder,
					Id = Guid.Parse(p.Id),
					IsEnabled = p.AlertStatus == 1,
					Name = p.Name,
					SourceType = p.IsGlobalTrigger ? IncidentTriggerSourceType.Global : IncidentTriggerSourceType.Local,
					Type = TriggerMapper.ToIncidentTriggerType(p)
				});

				if (request.IsEnabled.HasValue)
				{
					incidentTriggers = incidentTriggers.Where(p => p.IsEnabled == request.IsEnabled);
				}

				if (request.Type.HasValue)
				{
					incidentTriggers = incidentTriggers.Where(p => p.Type == request.Type);
				}
				
				if (request.Source.HasValue)
				{
					// Only Global and Local narrow the list; any other source value leaves it
					// unfiltered.
					switch (request.Source.Value)
					{
						case IncidentTriggerSourceType.Global:
						case IncidentTriggerSourceType.Local:
							incidentTriggers = incidentTriggers.Where(p => p.SourceType == request.Source);
							break;
					}
				}

				// The query is deferred, so projection and filtering run here inside the try block
				// and their errors are logged before rethrow.
				return incidentTriggers.ToList();
			}
			catch (Exception e)
			{
				log.Error("GetIncidentTriggers operation failed", e);
				throw;
			}
		}

		/// <summary>
		/// Replaces any same-named trigger in the same organization, creates a PowerShell export
		/// rule, then builds and registers the trigger configuration, data and schedule.
		/// </summary>
		public async Task<AddIncidentTriggerResponse> AddIncidentTrigger(AddIncidentTriggerRequest request)
		{
			var ruleName = $"{"microsoft-windows-powershell/operational"}/#powershell_incident/{Session.LoggedInUsername}";
			// Without an organization id, the org comparison below uses an empty string.
			var orgId = request.OrganizationId.HasValue ? request.OrganizationId.ToString() : string.Empty;
			var provider = EucConnectionService.EucConnectionBackendsProvider.GetCurrentConnectionBackend();

			// An existing trigger named like the export rule is replaced only when its OrgID
			// matches, ignoring case; its trigger and the export rules whose filter name matches
			// are deleted first.
			if (AlertsFactory.Current.triggersCollection.TryGetIncidentByName(request.ExportRuleName, out var incidentTriggerConfigQueryElement)
			&& string.Compare(incidentTriggerConfigQueryElement.ConfigElement.OrgID, orgId, StringComparison.CurrentCultureIgnoreCase) == 0)
			{
				var triggersToDelete = new List<IncidentTriggerConfigQueryElement>
				{
					incidentTriggerConfigQueryElement
				};

				var outputXml = new List<string>();

				BaseExportToOltpUtils.DeleteIncidentTriggers(triggersToDelete, outputXml, Session);
				BaseExportToOltpUtils.DeleteExportRules(triggersToDelete.Select(p => p.EucConnectionId).ToArray(), consoleEngine, p => p.RuleFilterName == incidentTriggerConfigQueryElement.ConfigElement.TriggerName, provider);
			}

			// The export rule targets Azure and reads the operational PowerShell log, with cache,
			// history, limits and text or stress filters turned off; only continuous delivery,
			// optimization and job output follow the request.
			var exportRuleConfig = PowerShellExportUtils.GenerateExportRule(
				_engine: consoleEngine,
				ruleName: ruleName,
				ruleDescription: request.ExportRuleName,
				sitesFilter: new List<ExportRuleFilter>(),
				organiationFilter: new List<ExportRuleFilter>(),
				extentedSettings: new ExportRuleExtentedSettings
				{
					Advanced = new ExportRulePowerShellAdvancedSettings
					{
						EnableCache = false,
						EnableContinuousDelivery = request.EnableContinuousDelivery,
						EnableOptimization = request.EnableOptimization,
						KeepHistory = false,
						StoreTimestampsInUTC = false,
						IncludeFullJobOutput = request.DataCollectionOptions.IncludeJobOutput,
					},
					FreeTextFilter = new ExportRulePowerShellFilter
					{
						StringSearch = string.Empty,
						UseREGEX = false
					},
					LimitFilter = new ExportRulePowerShellLimitFilter
					{
						LimitSupport = false,
						MaxCmpmCpu = 0,
						MaxMpmMem = 0
					},
					StressTestIndexFilter = new ExportRulePowerShellStressTestFilter
					{
						MinimumIndex = 0.0d,
						UseMaxValue = false,
					},
					UseFreeTextFilter = false,
					UseStressIndexFilter = false,
					PowerShellSource = new ExportRulePowerShellSource
					{
						ExportMainZalriVioDataSource = request.DataCollectionOptions.ExportMainZalriVioDataSource,
						LogType = "Operational",
						MachineName = $"{Environment.MachineName}_incident",
						ProviderName = "microsoft-windows-powershell",
						SaveHostName = false,
						SourceName = ExportRuleSourceConsts.PowerBIPowerShellSoruceName
					}
				},
				excludeScopeItems: null,
				onlyScopeItems: null,
				projectionFields: null,
				preferredOLTPserver: OLTPServerType.Azure);
			
			// The rule is added while holding the ExportRulesCache lock, waiting up to ten seconds
			// for it.
			consoleEngine.ExportRulesCache.AttemptLockAndRun(new TimeSpan(0, 0, 10), exportRules =>
			{
				ExportRulesUtils.AddRuleSimple(exportRuleConfig, consoleEngine, OLTPServerType.Azure, provider);
			});

			// Without a push monitoring request, both push script names become empty strings.
			var pushProActiveScriptName = request.PushMonitoringRequest?.PushScriptName ?? string.Empty;
			var pushProActiveResolvedScriptName = request.PushMonitoringRequest?.PushTriggerResolveScriptName ?? string.Empty;
			// The trigger model takes ExportRuleName as its name and again as a later argument,
			// and the advanced settings take the data-source flag from the generated export rule.
			var triggerConfigurationModel = new OutputPowerShellTriggerModel(
				triggerRepository,
				request.ExportRuleName,
				request.Description,
				request.OrganizationName,
				request.OrganizationId,
				consoleEngine.eucConnectionsCollection.CurrentConnectionId,
				request.TimeFilterEnabled,
				request.TimeFilterStart,
				request.TimeFilterEnd,
				request.IsEnabled,
				request.RaiseOnce,
				request.ApplyActions,
				request.TriggerCoolDownHoursInt,
				request.TriggerCoolDownMinutesInt,
				request.TriggerCoolDownSecondsInt,
				request.TriggerScopeExclusions,
				request.TriggerScopeInclusions,
				(pushProActiveScriptName, pushProActiveResolvedScriptName),
				request.OutputCallProgramPath,
				request.OutputCallProgramWorkingFolder,
				request.OutputCallProgramCommandLineParams,
				request.OutputAarRouterEmails,
                request.ExportRuleName,
				request.AdvancedTriggerSettings.ToCoreModel(exportRuleConfig.Source.ExportMainZalriVioDataSource),
				request.TriggerScheduleSettings.ToCore(),
				request.TriggerStressRecordSettings.ToCore(),
				request.FolderId);

			// Configuration is added before data. The out flag only changes the log messages
			// below; both branches call AddIncidentTrigger the same way.
			TriggerConfigCommandsFacade.AddConfigurationToConfigSet(triggerConfigurationModel, consoleEngine, false, out var updateCloudTrigger);
			TriggerConfigCommandsFacade.AddDataToConfigSet(triggerConfigurationModel, consoleEngine, false);
			var newTriggerModel = new IncidentTriggerModel(triggerConfigurationModel);

			if (updateCloudTrigger)
			{
				var msg = $"Added local PowerShell incident trigger {request.ExportRuleName} locally and updating in DB";
				log.Debug(msg);
				TriggerConfigCommandsFacade.AddIncidentTrigger(newTriggerModel, consoleEngine);
				log.Debug($"Trigger {request.ExportRuleName} is successfully added locally and in DB");
			}
			else
			{
				var msg = $"Added local PowerShell incident trigger {request.ExportRuleName} locally";
				log.Debug(msg);
				TriggerConfigCommandsFacade.AddIncidentTrigger(newTriggerModel, consoleEngine);
				log.Debug($"Trigger {request.ExportRuleName} is successfully added locally");
			}

			// The actions schedule is registered under the trigger's name.
			TriggerScheduleSetCommand.AddTriggerSchdule(triggerConfigurationModel.Name, triggerConfigurationModel.ActionsSchedule, _readonlyMonitoringConfigForPowerShellServiceMethodsOnly);
			return new AddIncidentTriggerResponse
			{
				TriggerId = triggerConfigurationModel.TriggerId
			};
		}

		/// <summary>
		/// Applies the update and then deletes the export rule registered under the trigger's
		/// previous name.
		/// </summary>
		public async Task UpdateIncidentTrigger(Guid triggerId, UpdateIncidentTriggerRequest request)
		{
			EnsurePublicConfigLoaded();
			
			(var oldTriggerName, var _) = await BuildIncidentTriggerUpdateAsync(triggerId, request);
			DeleteExportRule(oldTriggerName, consoleEngine, EucConnectionService.EucConnectionBackendsProvider.GetCurrentConnectionBackend());
		}
		
		/// <summary>
		/// Enables or disables each distinct trigger id and returns one status per id. Duplicate
		/// ids are grouped, so [A, A, B] gives two responses, and a failure on one id does not stop
		/// the others.
		/// </summary>
		public async Task<IncidentTriggerUpdateStatusResponse[]> ToggleIncidentTrigger(Guid[] triggerIds, bool enabled)
		{
			var responses = new List<IncidentTriggerUpdateStatusResponse>();

			var groupedRequests = triggerIds.GroupBy(p => p.ToString());
			foreach (var groupedRequest in groupedRequests)
			{
				var triggerIdAsString = groupedRequest.Key;

				if (AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerIdAsString, out var cloudTrigger))
				{
					// The request sets only IsEnabled, so every other field falls back to the
					// trigger's current value.
					var request = new UpdateIncidentTriggerRequest
					{
						IsEnabled = enabled
					};
					
					log.Debug($"Updating trigger with id: '{triggerIdAsString}'");

					try
					{
						var triggerId = Guid.Parse(groupedRequest.Key);
						(var oldtriggerName, var newTriggerName) = await BuildIncidentTriggerUpdateAsync(triggerId, request);
						DeleteExportRule(oldtriggerName, consoleEngine, EucConnectionService.EucConnectionBackendsProvider.GetCurrentConnectionBackend());

						// IsSucceeded is set only here, so responses for failed or unknown ids
						// carry an error message and leave it false.
						responses.Add(new IncidentTriggerUpdateStatusResponse
						{
							NewTriggerName = newTriggerName,
							OldTriggerName = oldtriggerName,
							TriggerId = triggerId,
							ErrorMessage = string.Empty,
							IsSucceeded = true
						});
					}
					catch (Exception ex)
					{
						log.Error($"Error on toggling trigger: {triggerIdAsString}", ex);

						responses.Add(new IncidentTriggerUpdateStatusResponse
						{
							TriggerId = Guid.Parse(triggerIdAsString),
							ErrorMessage = ex.Message
						});
					}
				}
				else
				{
					var msg = $"Failed to toggle incident trigger: Could not find an incident trigger with id {triggerIdAsString}";
					responses.Add(new IncidentTriggerUpdateStatusResponse
					{
						TriggerId = Guid.Parse(triggerIdAsString),
						ErrorMessage = msg,
					});
					
					log.Error(msg);
				}
			}

			return responses.ToArray();
		}

		/// <summary>
		/// Merges the request over the existing trigger, saves it and returns the old and new
		/// names; for an unknown id it returns the default tuple, with both names null.
		/// </summary>
		private async Task<(string oldTriggerName, string newName)> BuildIncidentTriggerUpdateAsync(Guid triggerId, UpdateIncidentTriggerRequest request) {
			var triggerIdAsString = triggerId.ToString();

			if (AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerIdAsString, out var cloudTrigger))
			{
				var triggerScope = TriggerScope.CreateForTriggerEdit(cloudTrigger.ConfigElement, consoleEngine);
				var incidentTriggerModel = new IncidentTriggerModel(cloudTrigger.ConfigElement);

				{
					// When TrySetIncidentTrigger returns true with a non-empty message, that
					// message is thrown and nothing is saved; a false result is ignored.
					if (AlertsFactory.Current.SysInternalsPslistFlowContainer.TrySetIncidentTrigger(incidentTriggerModel, out var errorMessage))
					{
						log.Debug($"msg of inner: {errorMessage}");

						if (!string.IsNullOrWhiteSpace(errorMessage))
						{
							throw new Exception(errorMessage);
						}
					}
				}

				{
					var oldTriggerName = incidentTriggerModel.TriggerName;
					// The editable model starts from the stored element; the Edit helpers and the
					// assignments below overwrite only what the request supplies.
					var outputTriggerModel = incidentTriggerModel.ToPowerShellModel(cloudTrigger.ConfigElement);

					EditNameAndFolderInsideIncidentTrigger(incidentTriggerModel, outputTriggerModel, request);
					EditOrganizationInformationOfIncidentTrigger(outputTriggerModel, request);
					EditTimeFilterOfIncidentTrigger(incidentTriggerModel, outputTriggerModel, request);
					EditIncidentTriggerIsEnabled(outputTriggerModel, request);

					// A null request field keeps the existing value, so a toggle request changes
					// only the enabled state.
					outputTriggerModel.RaiseOnce = request.RaiseOnce ?? incidentTriggerModel.RaiseOnce;
					outputTriggerModel.ApplyActions = request.ApplyActions ?? incidentTriggerModel.ApplyActions;
					outputTriggerModel.TriggerCoolDownHoursInt = request.TriggerCoolDownHoursInt ?? incidentTriggerModel.TriggerCoolDownHours;
					outputTriggerModel.TriggerCoolDownMinutesInt = request.TriggerCoolDownMinutesInt ?? incidentTriggerModel.TriggerCoolDownMinutes;
					outputTriggerModel.TriggerCoolDownSecondsInt = request.TriggerCoolDownSecondsInt ?? incidentTriggerModel.TriggerCoolDownSeconds;

					// Each push script name falls back separately, so a request can change one
					// name and keep the other.
					var pushProActiveScriptName = request.PushMonitoringRequest?.PushScriptName ?? incidentTriggerModel.PushProActiveOnTriggerConfig.PushScriptName;
					var pushProActiveResolvedScriptName = request.PushMonitoringRequest?.PushTriggerResolveScriptName ?? incidentTriggerModel.PushProActiveOnTriggerConfig.PushTriggerResolveScriptName;

					outputTriggerModel.PushTriggerConfig = new EventSequence
					{
						PushScriptName = pushProActiveScriptName,
						PushTriggerResolveScriptName = pushProActiveResolvedScriptName
					};

					outputTriggerModel.OutputCallProgramPath = request.OutputCallProgramPath ?? incidentTriggerModel.OutputCallProgramPath;
					outputTriggerModel.OutputCallProgramWorkingFolder = request.OutputCallProgramWorkingFolder ?? incidentTriggerModel.OutputCallProgramWorkingFolder;
					outputTriggerModel.OutputCallProgramCommandLineParams = request.OutputCallProgramCommandLineParams ?? incidentTriggerModel.OutputCallProgramCommandLineParams;
					outputTriggerModel.OutputAarRouterEmails = request.OutputAarRouterEmails ?? incidentTriggerModel.OutputAarRouterEmails;
					outputTriggerModel.ActionsSchedule = EditOrUseExistingActionsSchedule(outputTriggerModel, request);
					// The modification time is stored in UTC.
					outputTriggerModel.LastModifiedTime = DateTime.UtcNow;

					// Advanced, schedule, stress-record and event-property settings are merged by
					// their ToCore helpers against the existing values.
					outputTriggerModel.AdvancedTriggerSettings = request.AdvancedTriggerSettings.ToCoreModel(
						incidentTriggerModel.AdvancedTriggerSettings,
						incidentTriggerModel.TableName,
						consoleEngine.eucConnectionsCollection.CurrentConnectionId);

					outputTriggerModel.TriggerScheduleSettings = request.TriggerScheduleSettings.ToCore(incidentTriggerModel.TriggerScheduleSettings);
					outputTriggerModel.TriggerStressRecordSettings = request.TriggerStressRecordSettings.ToCore(incidentTriggerModel.TriggerStressRecordSettings);
					outputTriggerModel.BuiltInSupportableTriggerType = (PowerShell.Common.Contract.Triggers.BuiltInSupportableTriggerType)incidentTriggerModel.BuiltInSupportableTriggerType;

					outputTriggerModel.ComputerDownProperties = request.ComputerDownProperties.ToCore(incidentTriggerModel.ComputerDownProperties);
					outputTriggerModel.SessionStateChangedProperties = request.SessionStateChangedProperties.ToCore(incidentTriggerModel.SessionStateChangedProperties);

					var configSet = consoleEngine.CompM.ConfigSet;

					// The trigger's config and data entries in the engine's config set are
					// initialized under the same id before the database update.
					InitializeTriggerConfig(triggerIdAsString, outputTriggerModel, configSet);
					InitializeTriggerData(triggerIdAsString, outputTriggerModel, configSet);

					IncidentTriggerModel outputModel = new IncidentTriggerModel(outputTriggerModel);

					log.Debug($"Updating trigger in DB");

					// The update is keyed by the existing id, so a renamed trigger keeps its
					// identity.
					TriggerConfigCommandsFacade.UpdateIncidentTrigger(outputModel, consoleEngine, hasConflictingNames: true, triggerIdAsString);
					// Passes whether the request omitted a schedule, along with the old and new
					// names, so the stored schedule follows a rename.
					await TriggerScheduleSetCommand.UpdateTriggerSchedule(_readonlyMonitoringConfigForPowerShellServiceMethodsOnly, request.ActionsSchedule == null,
						cloudTrigger.ConfigElement.ActionsScheduleElement, outputTriggerModel.ActionsSchedule, outputTriggerModel.Name, oldTriggerName);
					return (oldTriggerName, outputTriggerModel.Name);
				}
			}

			return default;
		}
	}
}
