/*
 * Applies partial updates to an existing cluster site, a pod's topology and an incident trigger
 * action. Each method first looks up the current record and throws ArgumentException when it is
 * missing. It then merges the request over the current values, where a null or blank field keeps
 * what is stored. Next it validates the merged result. Finally it persists through the owning
 * component: the sites component, a batch from the tree update dispatcher, or
 * UpdateIncidentTriggerAction.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Trigers;
using CalnoRix.Core.CalnoRix.Crypto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Server.Extensions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Trigers.Events;

namespace ZalriVio.PowerShell.Server
{
	public partial class ConfigurationService :
		SecuredBasePowerShellService<IConfigurationService>
	{
		#region --> ConfigurationService

		/// <summary>
		/// The site whose SiteId equals this constant may still be updated, but UpdateSiteAsync
		/// refuses to rename it.
		/// </summary>
		private const string DefaultSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

		private async Task<UpdateSiteResponse> UpdateSiteAsync(UpdateSiteRequest request)
		{
			// SiteId is matched case-insensitively, so an id sent in lower case still finds the
			// stored site.
			var site = clusterSitesComponent.ClusterSites.FirstOrDefault(item => string.Equals(item.SiteId, request.SiteId, StringComparison.OrdinalIgnoreCase));
			if (site == null)
			{
				throw new ArgumentException($"Site with '{request.SiteId}' ID wasn't found");
			}

			// A blank or whitespace SiteName keeps the old name, while any other name is trimmed.
			// A null Description or IsGlobal keeps the stored value, but an empty Description
			// replaces it.
			var updatedSite = new ClusterSiteModel(
				site.SiteId,
				string.IsNullOrWhiteSpace(request.SiteName) ? site.SiteName : request.SiteName.Trim(),
				request.Description ?? site.SiteDescription,
				request.IsGlobal ?? site.IsGlobal);

			// The comparison ignores case, so renaming "Main" to "MAIN" does not count as a change
			// and is allowed even for the protected site.
			var isNameChanged = !string.Equals(updatedSite.SiteName, site.SiteName, StringComparison.OrdinalIgnoreCase);
			if (string.Equals(site.SiteId, DefaultSiteId, StringComparison.OrdinalIgnoreCase) && isNameChanged)
			{
				throw new ArgumentException($"Changing name of '{site.SiteName}' site is not allowed");
			}

			ValidateSite(updatedSite);
			// A request that omits IsGlobal is checked as false here, whatever the site's stored
			// flag is.
			ValidateIsGlobalIsTrueButIndependentSiteIsDisabled(request.IsGlobal.GetValueOrDefault());

			await clusterSitesComponent.UpdateSite(updatedSite, false, false);

			// The returned name is the merged name, so it shows the trimmed value or the unchanged
			// stored name.
			return new UpdateSiteResponse
			{
				SiteId = updatedSite.SiteId,
				SiteName = updatedSite.SiteName
			};
		}

		/// <summary>
		/// Rejects the site when another site (a different SiteId) already has the same name.
		/// </summary>
		private void ValidateSite(ClusterSiteModel site)
		{
			// Both the id and the name are compared ordinally and case-sensitively here, unlike
			// the lookup in UpdateSiteAsync. As a result, "Edge" and "edge" do not count as
			// duplicates.
			if (clusterSitesComponent.ClusterSites.Any(o => o.SiteId != site.SiteId && o.SiteName.Equals(site.SiteName)))
				throw new ArgumentException("Site with '" + site.SiteName + "' name already exists");
		}

		private async Task ValidateFailOverConnectionAsync(string fqdnOrIp, int port)
		{
			// Validation consists of resolving the item. Any exception from the resolve
			// propagates, and the resolved value is discarded.
			await ResolveFailOverItemAsync(fqdnOrIp, port);
		}

		public async Task SetTopologyConfiguration(UpdatePodRequest request)
		{
			EnsureConfigurationRetrieved();

			// A missing pod and a pod without XDConfiguration both produce the same "not found"
			// error.
			var lastHyperVisor = GetPod(request.Id)?.XDConfiguration;
			if (lastHyperVisor == null)
			{
				throw new ArgumentException($"Pod with '{request.Id}' ID wasn't found");
			}

			// A blank SiteName keeps the pod's site. Otherwise the name is looked up
			// case-insensitively, and an unknown name leaves siteId null for ValidateRequestData
			// to judge.
			var siteId = string.IsNullOrWhiteSpace(request.SiteName) ?
				lastHyperVisor.SiteId :
				clusterSitesComponent.ClusterSites.FirstOrDefault(site =>
					               string.Equals(site.SiteName, request.SiteName, StringComparison.OrdinalIgnoreCase))?.SiteId;
			// Blank Credentials keeps the key chain item matching the pod's CredentialsId.
			// Otherwise the item is matched by exact Name, and the result can be null.
			var credential = string.IsNullOrWhiteSpace(request.Credentials)
				? keyChainFactory.GetAllItems(false).FirstOrDefault(item => item.Key == lastHyperVisor.CredentialsId)
				: keyChainFactory.GetAllItems(false).FirstOrDefault(item => item.Name == request.Credentials);
			var validateErrors = ValidateRequestData(credential, siteId, true, null, null);

			if (validateErrors.Any())
			{
				// All validation messages are joined with spaces into one exception, so the caller
				// sees every problem at once.
				throw new ArgumentException(String.Join(" ", validateErrors));
			}

			// A null DataCollectorNames keeps the existing ConnectVia settings and their names.
			// Any supplied list, even an empty one, starts from an empty collection.
			var connectVia = request.DataCollectorNames == null
				? lastHyperVisor.ConnectVia
				: new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
			var dataCollectorNames = request.DataCollectorNames ??
				lastHyperVisor.ConnectVia.Values.Select(item => item.Name).ToList();
			var connectionInfo = ValidateConnection(dataCollectorNames.ToArray(), connectVia, lastHyperVisor.Url, lastHyperVisor, credential, null);

			var failoverItems = new List<FailOverItem>();
			// The request's failover list is used only when the connection check also reported
			// failover entries. Otherwise the pod's stored list is kept, even if the request
			// supplied one.
			if (connectionInfo.FailOverList?.Any() == true && request.FailoverList?.Any() == true)
			{
				failoverItems = CreateFailOverItems(request.FailoverList, connectionInfo.FailOverList.Select(item => item.Name));
			}
			else
			{
				failoverItems = lastHyperVisor.GetFailOverList();
			}

			FillFailOver(failoverItems);
			// The batch must be created before UpdateConnection fills it, and nothing is persisted
			// until SubmitChanges runs.
			var batchUpdate = treeItemUpdateDispatcher.InitializeUpdate();
			UpdateConnection(lastHyperVisor, failoverItems, connectVia, siteId, credential.GetKey(), batchUpdate);
			await treeItemUpdateDispatcher.SubmitChanges(batchUpdate, false, null, false);
		}

		public async Task UpdateIncidentTriggerActionAsync(Guid triggerId, Guid triggerActionId,
			AddTriggerActionRequest actionRequest)
		{
			// Both permission guards run before any lookup, so a read-only caller is rejected even
			// for an unknown trigger id.
			ThrowIfReadOnlyUserTriesToChange();

			ThrowIfTriggerIsReadOnly();

			if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var incidentTrigger))
			{
				throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
			}

			log.Debug($"UpdateIncidentTriggerAction: Trigger with {triggerId} ID was found");

			var triggerModel = incidentTrigger.ConfigElement.ToCoreModel();
			var existedTriggerAction = triggerModel.Actions.FirstOrDefault(ta => ta.TriggerActionId == triggerActionId);
			if (existedTriggerAction == null)
			{
				throw new ArgumentException(
					$"Could not find the requested trigger action with {triggerActionId} ID");
			}

			log.Debug($"UpdateIncidentTriggerAction: Trigger action with {triggerActionId} ID was found");

			var mappedTriggerAction = existedTriggerAction.Map();

			// Fields that are null, and a blank TemplateId, fall back to the stored action.
			// TriggerActionType always comes from the stored action, so the type cannot be
			// changed. new Guid throws FormatException if the stored ScriptAction ActionId is not
			// a valid Guid string.
			var triggerActionRequestPatched = new AddTriggerActionRequest()
			{
				TemplateId = string.IsNullOrWhiteSpace(actionRequest.TemplateId) ? mappedTriggerAction.TemplateId : actionRequest.TemplateId,
				ResendBehavior = actionRequest.ResendBehavior ?? mappedTriggerAction.ResendBehavior,
				TriggerActionType = mappedTriggerAction.TriggerActionType,
				AddObjectNameToSubject = actionRequest.AddObjectNameToSubject ?? mappedTriggerAction.AddObjectNameToSubject,
				AddTriggerNameToSubject = actionRequest.AddTriggerNameToSubject ?? mappedTriggerAction.AddTriggerNameToSubject,
				CloudEmail = actionRequest.CloudEmail ?? mappedTriggerAction.CloudEmail,
				DumpToDisk = actionRequest.DumpToDisk ?? mappedTriggerAction.DumpToDisk,
				SmtpEmail = actionRequest.SmtpEmail ?? mappedTriggerAction.SmtpEmail,
				WebHook = actionRequest.WebHook ?? mappedTriggerAction.WebHook,
				RecordEventLog = actionRequest.RecordEventLog ?? (mappedTriggerAction.RecordEventLog != null
					                 ? new RecordEventLogTriggerActionSettingsRequest
					                 {
						                 EventType = mappedTriggerAction.RecordEventLog.EventType
					                 }
					                 : default),
				ScriptAction = actionRequest.ScriptAction ?? (mappedTriggerAction.ScriptAction != null
					               ? new ScriptActionTriggerActionSettingsRequest
					               {
						               ActionId = new Guid(mappedTriggerAction.ScriptAction.ActionId),
						               SendOutPut = mappedTriggerAction.ScriptAction.SendOutPut,
					               }
					               : default)
			};

			// Passing the existing TriggerActionId keeps the rebuilt action's identity.
			var triggerAction = BuildTriggerActionModel(triggerActionRequestPatched, incidentTrigger.TriggerType,
				incidentTrigger.ConfigElement.TriggerScheduleSettings?.TriggerRecordTypeEnum, mappedTriggerAction.TriggerActionId);
			VerifyTriggerActions(new List<TriggerActionModel> { triggerAction }, triggerModel.TriggerType,
				consoleEngine);

			// The old entry is removed by id and the new one is appended, so an updated action
			// moves to the end of the list.
			var triggerActions = triggerModel.Actions
				.Where(item => item.TriggerActionId != triggerActionId)
				.ToList();
			triggerActions.Add(triggerAction);
			await UpdateIncidentTriggerAction(triggerModel, triggerActions);
		}

		#endregion
	}
}
