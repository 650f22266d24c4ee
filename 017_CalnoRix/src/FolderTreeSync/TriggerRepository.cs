/*
 * Adapts a console engine and its configuration components into one repository for incident
 * triggers, their email templates and their schedules. Trigger writes are wrapped in single-item
 * changesets, which are submitted only when they report changes. Template writes go to the
 * engine's email template manager. Schedule writes convert the schedule to a core model first.
 * Lookups of which triggers use a template or a schedule read from the static AlertsFactory,
 * matching ids case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;

namespace FolderTreeSync
{
	class TriggerRepository : ITriggerRepository
	{
		private readonly paConsoleEngine _consoleEngine;
		private readonly ICommonIncidentTriggersComponent _commonIncidentTriggersComponent;

		public TriggerRepository(paConsoleEngine consoleEngine, ICommonIncidentTriggersComponent commonIncidentTriggersComponent)
		{
			_consoleEngine = consoleEngine ?? throw new ArgumentNullException(nameof(consoleEngine));
			_commonIncidentTriggersComponent = commonIncidentTriggersComponent ?? throw new ArgumentNullException(nameof(commonIncidentTriggersComponent));
		}

		/// <summary>
		/// Resolved through the engine on every access, so the component current at call time is
		/// used; the same holds for IncidentTriggersComponent.
		/// </summary>
		private IIncidentScheduleConfigsComponent IncidentScheduleConfigsComponent => _consoleEngine.ConfigurationManager.IncidentScheduleConfigsComponent;

		private IIncidentTriggersComponent IncidentTriggersComponent => _consoleEngine.ConfigurationManager.IncidentTriggersComponent;

		/// <summary>
		/// Wraps the single trigger in an added changeset; if the changeset reports no changes,
		/// nothing is submitted.
		/// </summary>
		public async Task CreateTrigger(IncidentTriggerModel trigger)
		{
			Changeset<IncidentTriggerModel> changeset = 
				Changeset<IncidentTriggerModel>.CreateAdded(new List<IncidentTriggerModel> { trigger });
			if (changeset.HasChanges)
				await IncidentTriggersComponent.SubmitChanges(changeset, false, false);
		}

		public Task CreateCustomTriggerConfiguration(IncidentTriggerModel trigger)
		{
			// A custom configuration is allowed only for a trigger whose key already exists among
			// the common triggers; otherwise this throws before anything is submitted.
			if (!_commonIncidentTriggersComponent.CommonTriggers.ContainsKey(trigger.GetKey()))
			{
				throw new InvalidOperationException("Common trigger was not found");
			}

			return CreateTrigger(trigger);
		}

		public async Task UpdateTrigger(IncidentTriggerModel originalTrigger, IncidentTriggerModel updatedTrigger)
		{
			// CreateUpdated takes the updated trigger first and the original second, the reverse
			// of this method's parameters.
			Changeset<IncidentTriggerModel> changeset = Changeset<IncidentTriggerModel>.CreateUpdated(updatedTrigger, originalTrigger);
			if (changeset.HasChanges)
				await IncidentTriggersComponent.SubmitChanges(changeset, false, false);
		}

		public async Task DeleteTrigger(IncidentTriggerModel trigger)
		{
			Changeset<IncidentTriggerModel> changeset = Changeset<IncidentTriggerModel>.CreateRemoved(trigger);
			if (changeset.HasChanges)
				await IncidentTriggersComponent.SubmitChanges(changeset, false, false);
		}

		public bool HasCustomTriggerConfiguration(string triggerId)
		{
			// Looks up the id in the public config's custom trigger configuration, not in the
			// common triggers checked by CreateCustomTriggerConfiguration.
			return _consoleEngine.PublicConfiguration.PublicConfig.IncidentsCustomConfiguration.Triggers.ContainsKey(triggerId);
		}

		public IReadOnlyCollection<TemplateModel> GetAllTriggerTemplates()
		{
			return _consoleEngine.EmailTemplateManager.GetTemplatesDictionary().Values;
		}

		public TemplateModel GetTriggerTemplate(string templateId)
		{
			return _consoleEngine.EmailTemplateManager.GetTemplateById(templateId);
		}

		public async Task CreateTriggerTemplate(TemplateModel userTemplate)
		{
			await _consoleEngine.EmailTemplateManager.AddTemplate(userTemplate, false);
		}

		public async Task UpdateTriggerTemplate(TemplateModel userTemplate)
		{
			await _consoleEngine.EmailTemplateManager.UpdateTemplate(userTemplate);
		}

		public void DeleteTriggerTemplate(TemplateModel userTemplate)
		{
			_consoleEngine.EmailTemplateManager.RemoveTemplate(userTemplate);
		}

		public IReadOnlyCollection<string> GetTriggerNamesUsingTemplate(string templateId)
		{
			// Each trigger is listed once if any of its actions uses the template, with ids
			// compared ignoring case; for example, "Tpl1" matches "tpl1".
			IEnumerable<IncidentTrigger> incidentTriggerList = AlertsFactory.Current.GetIncidentTriggerList();
			return incidentTriggerList
				.Where(t => t.TriggerActions.Any(a => string.Equals(a.TemplateId, templateId, StringComparison.OrdinalIgnoreCase)))
				.Select(t => t.TriggerName)
				.ToList();
		}

		public IReadOnlyCollection<IncidentSchedule> GetBuiltInTriggerSchedules()
		{
			// A new array of the four built-in schedules is built on each call.
			return new[]
			{
				IncidentSchedule.AllDays,
				IncidentSchedule.Weekdays,
				IncidentSchedule.Weekends,
				IncidentSchedule.NonWorkingHours
			};
		}

		public IReadOnlyCollection<IncidentSchedule> GetCustomTriggerSchedules()
		{
			return AlertsFactory.Current.GetSchedulesArray();
		}

		public Task CreateTriggerSchedule(IncidentSchedule schedule)
		{
			// The schedule is converted to a core model before it is added; UpdateTriggerSchedule
			// does the same, while DeleteTriggerSchedule needs only the id.
			return IncidentScheduleConfigsComponent.Add(schedule.GetConfigItem().ToCoreModel(), false);
		}

		public Task UpdateTriggerSchedule(IncidentSchedule schedule)
		{
			return IncidentScheduleConfigsComponent.Update(schedule.GetConfigItem().ToCoreModel(), false);
		}

		public Task DeleteTriggerSchedule(string scheduleId)
		{
			return IncidentScheduleConfigsComponent.Remove(scheduleId, false);
		}

		public IReadOnlyCollection<string> GetTriggerNamesUsingSchedule(string scheduleId)
		{
			IEnumerable<IncidentTrigger> incidentTriggerList = AlertsFactory.Current.GetIncidentTriggerList();
			// Triggers match by their configured schedule id, ignoring case; triggers with any
			// other id are left out.
			return incidentTriggerList
				.Where(t => string.Equals(t.ConfigElement.IncidentScheduleID, scheduleId, StringComparison.OrdinalIgnoreCase))
				.Select(t => t.TriggerName)
				.ToList();
		}
	}
}
