/*
 * Implements the trigger repository for the console engine by forwarding each request to the part
 * of the engine that owns it: trigger changes go to the configuration manager's incident triggers
 * component, templates to the email template manager, and schedule changes to the incident
 * schedule configs component. Questions about which triggers use a template or schedule are
 * answered from the trigger list held by AlertsFactory.Current rather than from those components.
 * Most write operations return the component's Task unchanged, so callers await the real work.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;

namespace paClient.Core
{
    internal class paConsoleEngineTriggersRepository : ITriggerRepository
    {
        private readonly paConsoleEngine _consoleEngine;
        private readonly ICommonIncidentTriggersComponent _commonIncidentTriggersComponent;

        public paConsoleEngineTriggersRepository(paConsoleEngine consoleEngine,
            ICommonIncidentTriggersComponent commonIncidentTriggersComponent)
        {
            // Both dependencies are required; a null argument throws ArgumentNullException here
            // instead of failing on the first call.
            _consoleEngine = consoleEngine ?? throw new ArgumentNullException(nameof(consoleEngine));
            _commonIncidentTriggersComponent = commonIncidentTriggersComponent ?? throw new ArgumentNullException(nameof(commonIncidentTriggersComponent));
        }

        /// <summary>
        /// These are read from the configuration manager on every access, so a component replaced
        /// after construction is still picked up.
        /// </summary>
        private IIncidentScheduleConfigsComponent IncidentScheduleConfigsRepository => _consoleEngine.ConfigurationManager.IncidentScheduleConfigsComponent;
        private IIncidentTriggersComponent IncidentTriggersRepository => _consoleEngine.ConfigurationManager.IncidentTriggersComponent;

        #region TriggersСonfiguration
        public Task CreateTrigger(IncidentTriggerModel trigger)
        {
            return IncidentTriggersRepository.Add(trigger);
        }

        public Task CreateCustomTriggerConfiguration(IncidentTriggerModel trigger)
        {
            // A custom configuration may only be created for a trigger whose key already exists
            // among the common triggers; otherwise InvalidOperationException is thrown and nothing
            // is added.
            if (!_commonIncidentTriggersComponent.CommonTriggers.ContainsKey(trigger.GetKey()))
            {
                throw new InvalidOperationException("Common trigger was not found");
            }

            return CreateTrigger(trigger);
        }

        public Task UpdateTrigger(IncidentTriggerModel originalTrigger, IncidentTriggerModel updatedTrigger)
        {
            // Only the updated model is passed on; originalTrigger takes no part in the update.
            return IncidentTriggersRepository.Update(updatedTrigger);
        }

        public Task DeleteTrigger(IncidentTriggerModel trigger)
        {
            return IncidentTriggersRepository.Remove(trigger.TriggerId);
        }

        public bool HasCustomTriggerConfiguration(string triggerId)
        {
            // Checks the in-memory public configuration, not the triggers component, for a custom
            // entry keyed by this id.
            return _consoleEngine.PublicConfiguration.PublicConfig.IncidentsCustomConfiguration.Triggers.ContainsKey(triggerId);
        }
        #endregion
        #region TriggersTemplate
        public IReadOnlyCollection<TemplateModel> GetAllTriggerTemplates()
        {
            return _consoleEngine.EmailTemplateManager.GetTemplatesDictionary().Values;
        }

        public TemplateModel GetTriggerTemplate(string templateId)
        {
            return _consoleEngine.EmailTemplateManager.GetTemplateById(templateId);
        }

        public Task CreateTriggerTemplate(TemplateModel userTemplate)
        {
            return _consoleEngine.EmailTemplateManager.AddTemplate(userTemplate);
        }

        public Task UpdateTriggerTemplate(TemplateModel userTemplate)
        {
            return _consoleEngine.EmailTemplateManager.UpdateTemplate(userTemplate);
        }

        public void DeleteTriggerTemplate(TemplateModel userTemplate)
        {
            _consoleEngine.EmailTemplateManager.RemoveTemplate(userTemplate);
        }

        public IReadOnlyCollection<string> GetTriggerNamesUsingTemplate(string templateId)
        {
            // A trigger matches when any of its actions names the template, compared without case,
            // so template id "abc" matches an action holding "ABC"; each matching trigger
            // contributes its name once, and the result is a materialized list.
            var triggers = AlertsFactory.Current.GetIncidentTriggerList();

            return triggers
                .Where(trigger => trigger.TriggerActions.Any(action => String.Equals(action.TemplateId, templateId, StringComparison.OrdinalIgnoreCase)))
                .Select(trigger => trigger.TriggerName)
                .ToList();
        }
        #endregion
        #region TriggersSchedule
        public IReadOnlyCollection<IncidentSchedule> GetBuiltInTriggerSchedules()
        {
            // The four built-in schedules are fixed and returned as a new array on each call,
            // independent of any stored schedule configs.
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
            // The schedule is converted to its config item and then to the core model that the
            // schedule configs component stores.
            var createScheduleConfigItem = schedule.GetConfigItem();
            return IncidentScheduleConfigsRepository.Add(createScheduleConfigItem.ToCoreModel());
        }

        public Task UpdateTriggerSchedule(IncidentSchedule schedule)
        {
            var updateScheduleConfigItem = schedule.GetConfigItem();
            return IncidentScheduleConfigsRepository.Update(updateScheduleConfigItem.ToCoreModel());
        }

        public Task DeleteTriggerSchedule(string scheduleId)
        {
            return IncidentScheduleConfigsRepository.Remove(scheduleId);
        }

        public IReadOnlyCollection<string> GetTriggerNamesUsingSchedule(string scheduleId)
        {
            var triggers = AlertsFactory.Current.GetIncidentTriggerList();

            // Schedule ids are compared without case; because String.Equals treats two nulls as
            // equal, a null scheduleId matches every trigger whose config has no schedule id.
            return triggers
                .Where(trigger => String.Equals(trigger.ConfigElement.IncidentScheduleID, scheduleId, StringComparison.OrdinalIgnoreCase))
                .Select(trigger => trigger.TriggerName)
                .ToList();
        }
        #endregion
    }
}
