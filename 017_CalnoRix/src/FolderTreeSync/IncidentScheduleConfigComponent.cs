/*
 * Serves incident schedule models held by this component, answers schedule queries by id, and
 * keeps those models in step with the legacy ScheduleElementsManager held in PublicConfiguration.
 * A query converts a stored core model to a legacy IncidentScheduleConfig and wraps it in an
 * IncidentSchedule to evaluate it. Ids not stored here fall back to built-in default schedules,
 * matched case-insensitively. Writes apply a changeset onto the manager's Schedules dictionary,
 * and reads project its values back into core models.
 */
namespace FolderTreeSync
{
  using global::CalnoRix.ZalriVio.CoreComponents;
  using global::CalnoRix.Configuration.Communicaton.Models;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::System;
  using global::CalnoRix.Configuration;
  using global::ZalriVio.ConfigurationModels.Abstractions;
  using global::System.Collections.Specialized;
  using global::System.Net;
  using global::System.ComponentModel;
  using global::System.Text.RegularExpressions;
  using global::System.Net.Mail;
  using global::ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
  using global::CalnoRix.ZalriVio.CoreAdapter.Interfaces;
  using global::CalnoRix.ZalriVio.Client.ScheduleElements;
  using global::CalnoRix.ZalriVio.Client;
  using global::CalnoRix.ZalriVio.Client.Interfaces;

  internal class IncidentScheduleConfigComponent : MultipleObjectsComponent<IncidentScheduleConfigModel>, IIncidentScheduleConfigsComponent
  {
    private readonly ModelDescriptor modelDescriptor = new ModelDescriptor {ModelName = "incident-schedule-configs", Priority = IndexSequence.MinIndex};
    public IncidentScheduleConfigComponent(global::CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration, global::CalnoRix.Configuration.IConfigurationAdapter<global::CalnoRix.ZalriVio.Client.PublicConfiguration> configurationAdapter, global::CalnoRix.ZalriVio.CoreAdapter.Interfaces.IWriteCoreConfigurationClient coreConfigurationClient, global::CalnoRix.Configuration.IJsonSerializer jsonSerializer): base(publicConfiguration, configurationAdapter, coreConfigurationClient, jsonSerializer) { }
    private static readonly string UnknownDisplayName = "<Unknown>";
    public override long MinSupportedRevision => 4;
    public override ModelDescriptor ModelDescriptor => modelDescriptor;
    public override int ConfigurationVersion => IncidentScheduleConfigModel.ConfigurationVersion;
    public bool IsInSchedule(string scheduleId)
    {
      // A null or empty id counts as not in schedule, unlike an unresolved id, which ends up
      // returning true.
      if (string.IsNullOrEmpty(scheduleId))
        return false;
      IncidentSchedule schedule;
      IncidentScheduleConfigModel model;
      // Lookup order is this component's own models first, then AlertsFactory.Current, then the
      // AllDays, Weekdays and Weekends defaults by case-insensitive id. NonWorkingHours is not
      // among the defaults checked here.
      if (TryGetValue(scheduleId, out model))
      {
        var config = new IncidentScheduleConfig();
        config.FillFromLegacyModel(model);
        schedule = new IncidentSchedule(config);
      }
      else
      {
        if (!AlertsFactory.Current.TryGetSchedule(scheduleId, out schedule))
        {
          // check relevant defaults
          if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
            schedule = IncidentSchedule.AllDays;
          else if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
            schedule = IncidentSchedule.Weekdays;
          else if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
            schedule = IncidentSchedule.Weekends;
        }
      }
      // When no source yields a schedule, the id is treated as always in schedule. The check uses
      // local time from DateTime.Now.
      if (schedule != null)
        return schedule.InSchedule(DateTime.Now);
      return true;
    }
    public string GetScheduleDisplayName(string scheduleId)
    {
      if (string.IsNullOrEmpty(scheduleId))
        return UnknownDisplayName;
      IncidentScheduleConfigModel model;
      // Stored models win over defaults, so a stored schedule reusing a default id shows its own
      // FriendlyName. AlertsFactory is not consulted here.
      if (TryGetValue(scheduleId, out model))
        return model.FriendlyName;
      // check relevant defaults
      if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
        return IncidentSchedule.AllDays.FriendlyName;
      if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
        return IncidentSchedule.Weekdays.FriendlyName;
      if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
        return IncidentSchedule.Weekends.FriendlyName;
      if (string.Compare(IncidentSchedule.NonWorkingHours.ID, scheduleId, true) == 0)
        return IncidentSchedule.NonWorkingHours.FriendlyName;
      return UnknownDisplayName;
    }
    public int GetMinHoursInDay(string scheduleId)
    {
      if (string.IsNullOrEmpty(scheduleId))
        return 0;
      IncidentScheduleConfigModel model;
      // Only schedules stored in this component are measured, so default schedule ids and unknown
      // ids both give 0.
      if (TryGetValue(scheduleId, out model))
      {
        var config = new IncidentScheduleConfig();
        config.FillFromLegacyModel(model);
        var schedule = new IncidentSchedule(config);
        return schedule.GetMinimumSetHourCount();
      }
      return 0;
    }
    /// <summary>
    /// Shared by the fill, read and object-list overrides, so each of them reaches the same
    /// ScheduleManager of a given configuration.
    /// </summary>
    private Func<PublicConfiguration, ScheduleElementsManager> ScheduleManagerSelector => config => config.ScheduleManager;
    protected override void FillLegacyConfigurationFromCoreObjects(Changeset<IncidentScheduleConfigModel> changeset)
    {
      var scheduleManager = ScheduleManagerSelector(PublicConfiguration);
      var schedules = scheduleManager.Schedules;
      var currentChangeset = changeset;
      var fillAction = new Action<IncidentScheduleConfig, string, IncidentScheduleConfigModel>((schedule, key, model) =>
      {
        schedule.FillFromLegacyModel(model);
      });
      // The dictionary returned by ApplyChangesetByKey replaces Schedules, and the fill action
      // copies a model into the legacy schedule it is given via FillFromLegacyModel.
      scheduleManager.Schedules = ChangesetMerger.ApplyChangesetByKey(schedules, currentChangeset, fillAction, null);
    }
    protected override IEnumerable<IncidentScheduleConfigModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
    {
      var schedules = ScheduleManagerSelector(publicConfig).Schedules.Values;
      var toCoreModel = new Func<IncidentScheduleConfig, IncidentScheduleConfigModel>(schedule => schedule.ToCoreModel());
      // Select is deferred, so conversion runs each time the result is enumerated, and a legacy
      // schedule with two items for the same day throws at that point, not here.
      return schedules.Select(toCoreModel);
    }
    protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { "ScheduleElements" };
    /// <summary>
    /// The ScheduleManager instance is the only legacy object reported for the configuration.
    /// </summary>
    protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig) => new List<object> { ScheduleManagerSelector(publicConfig) };
  }
}
