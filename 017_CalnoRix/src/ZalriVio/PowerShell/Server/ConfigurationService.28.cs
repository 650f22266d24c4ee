/*
 * Removes trigger schedules, ObviNex, Citrix VAD and Horizon pod connections, incident triggers
 * and single trigger actions on behalf of the service interfaces this partial ConfigurationService
 * implements. Each method checks a permission, looks up its target, and throws when the target is
 * missing or may not be removed. Only after those checks does it persist the change through
 * triggerRepository or repositoryTree. The trigger methods call EnsurePublicConfigLoaded before
 * the permission check and read triggers from AlertsFactory.Current.triggersCollection. Responses
 * return the removed item's ID and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService
    {
        async Task<DeleteTriggerScheduleResponse> ITriggerSchedulesService.DeleteTriggerSchedule(DeleteTriggerScheduleRequest request)
        {
            CheckConfigureIncidentTriggersPermission();

            // Built-in schedules are checked before custom ones, so a built-in ID gets a specific
            // refusal instead of a "does not exist" error.
            if (TryGetBuiltInSchedule(request.Id, out var incidentSchedule))
            {
                throw new InvalidOperationException($"Built-in schedule '{incidentSchedule.FriendlyName}' could not be deleted");
            }

            if (!TryGetCustomSchedule(request.Id, out var schedule))
            {
                throw new InvalidOperationException($"Custom schedule with id '{request.Id}' does not exist");
            }

            // Deletion is refused while any trigger still uses the schedule. For two such
            // triggers, the message gives a count of 2, a blank line, and then each name on its
            // own tab-indented line.
            var triggerNamesUsingSchedule = triggerRepository.GetTriggerNamesUsingSchedule(request.Id);

            if (triggerNamesUsingSchedule.Any())
            {
                var errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.AppendLine($"Trigger schedule '{schedule.FriendlyName}' is used in {triggerNamesUsingSchedule.Count} trigger(s):");
                errorMessageBuilder.AppendLine();
                foreach (var triggerName in triggerNamesUsingSchedule)
                {
                    errorMessageBuilder.AppendLine($"\t{triggerName}");
                }

                throw new InvalidOperationException(errorMessageBuilder.ToString());
            }

            // Deletes by the ID of the record that was found rather than by request.Id, and only
            // after every refusal check above has passed.
            await triggerRepository.DeleteTriggerSchedule(schedule.ID);

            return new DeleteTriggerScheduleResponse { Id = schedule.ID, Name = schedule.FriendlyName };
        }

        async Task ICloudConnectionService.RemoveObviNexConnection(string connectionId)
        {
            CheckEucManagePermission();
            // ObviNex connections come from GetXenDesktopSiteConnections3, while VAD
            // connections below come from GetXenDesktopSiteConnections. Looking up in the wrong
            // list reports the ID as not found.
            var matchingConnection = ((IEnumerable<paXDSiteConnection>)GetXenDesktopSiteConnections3()).FirstOrDefault(connection => connection.ID == connectionId);

            if (matchingConnection == null)
            {
                throw new ArgumentException($"ObviNex connection with '{connectionId}' ID wasn't found");
            }

            // The single matched record is wrapped in a list because Remove takes a collection.
            // ComputersView is passed as the update source.
            await repositoryTree.Remove(new List<paRepositoryRecord> { matchingConnection }, TreeUpdateSource.ComputersView, true);
        }

        async Task ICloudConnectionService.RemoveCitrixVadConnection(string connectionId)
        {
            CheckEucManagePermission();
            // Matching uses string equality on ID, which is case-sensitive, so an ID that differs
            // only in case is reported as not found.
            var matchingConnection = ((IEnumerable<paXDSiteConnection>)GetXenDesktopSiteConnections()).FirstOrDefault(connection => connection.ID == connectionId);

            if (matchingConnection == null)
            {
                throw new ArgumentException($"Citrix VAD connection with '{connectionId}' ID wasn't found");
            }

            await repositoryTree.Remove(new List<paRepositoryRecord> { matchingConnection }, TreeUpdateSource.ComputersView, true);
        }

        async Task ICloudConnectionService.RemoveHorizonPodConnection(string userGeneratedPodId)
        {
            CheckEucManagePermission();
            // Horizon pods are resolved through FindXenDesktopSiteConnection with the
            // user-generated pod ID rather than by scanning a connection list.
            var matchingPod = FindXenDesktopSiteConnection(userGeneratedPodId);
            if (matchingPod == null)
            {
                throw new ArgumentException($"Horizon POD with '{userGeneratedPodId}' ID wasn't found");
            }

            await repositoryTree.Remove(new List<paRepositoryRecord> { matchingPod }, TreeUpdateSource.ComputersView, true);
        }

        async Task<RemoveIncidentTriggerResponse> IIncidentTriggerService.DeleteIncidentTrigger(Guid id)
        {
            EnsurePublicConfigLoaded();
            CheckConfigureIncidentTriggersPermission();
            // The Guid is turned into its string form because the triggers collection is looked up
            // by string ID.
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(id.ToString(), out var incident))
            {
                throw new ArgumentException($"Could not find the requested trigger with {id} ID");
            }

            var incidentTriggerModel = incident.ConfigElement.ToCoreModel();

            // Community triggers, marked by IsCommon, are refused before the repository is
            // touched.
            if (incidentTriggerModel.IsCommon)
            {
                throw new ArgumentException("Community trigger cannot be removed");
            }

            await triggerRepository.DeleteTrigger(incidentTriggerModel);

            return new RemoveIncidentTriggerResponse { Id = incidentTriggerModel.TriggerId, Name = incidentTriggerModel.TriggerName };
        }

        async Task<RemoveIncidentTriggerActionResponse> IIncidentTriggerService.DeleteIncidentTriggerAction(Guid triggerId, Guid actionId)
        {
            EnsurePublicConfigLoaded();
            CheckConfigureIncidentTriggersPermission();
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var incident))
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }

            var incidentTriggerModel = incident.ConfigElement.ToCoreModel();

            // A trigger with a null Actions list falls through to the not-found error, because the
            // null-conditional yields null.
            var triggerActionModel = incidentTriggerModel.Actions?.FirstOrDefault(model => model.TriggerActionId == actionId);
            if (triggerActionModel == null)
            {
                throw new ArgumentException($"Could not find the requested trigger action with {actionId} ID");
            }

            // Instead of deleting the action alone, this rebuilds the action list without it and
            // saves the whole trigger. Any other actions that share the same ID are dropped as
            // well.
            var actions = incidentTriggerModel.Actions?.Where(model => model.TriggerActionId != actionId).ToList() ?? new List<TriggerActionModel>();
            await SaveIncidentTrigger(incidentTriggerModel, actions);

            // The response reads from the action found before removal, so its ID and friendly name
            // are still available after the save.
            return new RemoveIncidentTriggerActionResponse
            {
                TriggerName = incidentTriggerModel.TriggerName,
                TriggerId = incidentTriggerModel.TriggerId,
                ActionId = triggerActionModel.TriggerActionId,
                ActionFriendlyName = triggerActionModel.FriendlyName
            };
        }
    }
}
