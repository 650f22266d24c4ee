/*
 * Converts incident schedule configurations between the legacy config types and the core model
 * types, in both directions, for whole schedules and for single day items. Legacy-to-core
 * conversion keys items by their day. Core-to-legacy conversion rekeys them by the day's integer
 * as a string and merges them into the existing legacy dictionary through ChangesetMerger.
 */
namespace CalnoRix.ZalriVio.CoreComponents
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
  using global::FolderTreeSync;

  public static class IncidentScheduleConfigModellExtensions
  {
    public static IncidentScheduleConfigModel ToCoreModel(this IncidentScheduleConfig legacyModel)
    {
      var items = legacyModel.IncidentSchedules;
      var dayOfWeekSelector = new Func<KeyValuePair<string, IncidentScheduleItemConfig>, DayOfWeek>(pair => pair.Value.DayEnum);
      var itemModelSelector = new Func<KeyValuePair<string, IncidentScheduleItemConfig>, IncidentScheduleItemModel>(pair => pair.Value.ToCoreModel());
      // Keys by each item's DayEnum, so two legacy items with the same day make ToDictionary throw
      // ArgumentException, and the original string keys are dropped.
      var itemModels = items.ToDictionary(dayOfWeekSelector, itemModelSelector);
      return new IncidentScheduleConfigModel(legacyModel.ID, legacyModel.FriendlyName, new System.Collections.ObjectModel.ReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel>(itemModels));
    }
    public static IncidentScheduleItemModel ToCoreModel(this IncidentScheduleItemConfig legacyModel) => new IncidentScheduleItemModel(legacyModel.DayEnum, legacyModel.HourEnum);
    public static void FillFromLegacyModel(this IncidentScheduleConfig legacyModel, IncidentScheduleConfigModel model)
    {
      // Fills previous model with data from the new one
      if (model == null)
        return;
      legacyModel.ID = model.Id;
      legacyModel.FriendlyName = model.FriendlyName;
      // Core keys become the day's numeric value as text, e.g. DayOfWeek.Monday becomes "1". A
      // null IncidentSchedules passes null to the merger. The callback copies day and hour into
      // the legacy item it is given.
      legacyModel.IncidentSchedules = ChangesetMerger.SyncFromDictionary<IncidentScheduleItemConfig, IncidentScheduleItemModel>(legacyModel.IncidentSchedules, model.IncidentSchedules?.ToDictionary(pair => ((int)pair.Key).ToString(), pair => pair.Value), (item, key, itemModel) =>
      {
        itemModel.FillFromCoreModel(item);
      });
    }
    public static void FillFromCoreModel(this IncidentScheduleItemModel coreModel, IncidentScheduleItemConfig legacyModel)
    {
      if (legacyModel == null)
        return;
      legacyModel.DayEnum = coreModel.Day;
      legacyModel.HourEnum = coreModel.Hour;
    }
    public static IncidentScheduleItemConfig ToLegacyModel(this IncidentScheduleItemModel model)
    {
      // Day is cast to int and Hour to uint to fit the legacy constructor's parameters.
      return new IncidentScheduleItemConfig((int)model.Day, (uint)model.Hour);
    }
    public static IncidentScheduleConfig ToLegacyModel(this IncidentScheduleConfigModel coreModel)
    {
      var legacyModel = new IncidentScheduleConfig();
      // With a null core model the fill returns early, so the result is a fresh
      // IncidentScheduleConfig left at its default values.
      legacyModel.FillFromLegacyModel(coreModel);
      return legacyModel;
    }
  }
}
