/*
 * Creates, updates and deletes incident triggers, trigger templates and schedules, mostly
 * asynchronously. Reads are synchronous, including lookups of the trigger names that use a given
 * template or schedule. Those lookups let dependants be checked before a template or schedule is
 * deleted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;

namespace CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers
{
    public interface ITriggerRepository
    {
        Task CreateTrigger(IncidentTriggerModel trigger);

    Task CreateCustomTriggerConfiguration(IncidentTriggerModel trigger);

    /// <summary>
    /// Takes both the original and the updated trigger, so an implementation has the prior state as
    /// well as the new one.
    /// </summary>
    Task UpdateTrigger(IncidentTriggerModel originalTrigger, IncidentTriggerModel updatedTrigger);

        Task DeleteTrigger(IncidentTriggerModel trigger);

        bool HasCustomTriggerConfiguration(string triggerId);

        IReadOnlyCollection<TemplateModel> GetAllTriggerTemplates();

        TemplateModel GetTriggerTemplate(string templateId);

        Task CreateTriggerTemplate(TemplateModel triggerTemplate);

        Task UpdateTriggerTemplate(TemplateModel triggerTemplate);

        /// <summary>
        /// Unlike the other template writes, this returns void rather than a Task, so callers
        /// cannot await it.
        /// </summary>
        void DeleteTriggerTemplate(TemplateModel triggerTemplate);

        IReadOnlyCollection<string> GetTriggerNamesUsingTemplate(string templateId);

        /// <summary>
        /// Built-in and custom schedules come from two separate getters with the same return type.
        /// </summary>
        IReadOnlyCollection<IncidentSchedule> GetBuiltInTriggerSchedules();

        IReadOnlyCollection<IncidentSchedule> GetCustomTriggerSchedules();

        Task CreateTriggerSchedule(IncidentSchedule schedule);

        Task UpdateTriggerSchedule(IncidentSchedule schedule);

        Task DeleteTriggerSchedule(string scheduleId);

        IReadOnlyCollection<string> GetTriggerNamesUsingSchedule(string scheduleId);
    }
}
