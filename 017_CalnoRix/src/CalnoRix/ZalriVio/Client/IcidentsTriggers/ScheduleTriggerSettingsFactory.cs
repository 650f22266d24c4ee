/*
 * Turns a trigger's schedule settings into the matching schedule-properties model, chosen by the
 * schedule type that the settings report.
 */
using System;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using ScheduledPropertiesModel = CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
	public static class ScheduleTriggerSettingsFactory
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Returns null in three cases: the configuration has no schedule settings, the type is
		/// none of OneTime, Hourly, Daily, Weekly or Monthly, or any step throws. The last two
		/// cases are logged with the trigger name as a prefix, so callers must handle a null
		/// result.
		/// </summary>
		public static IScheduleTriggerProperties CreateScheduleProperties(IncidentTriggerConfig triggerConfig)
		{
			try
			{
				var scheduler = triggerConfig.TriggerScheduleSettings;
				if (scheduler == null)
					return null;
				var incidentSchedulerType = scheduler.ConvertScheduleTypeToEnum(triggerConfig);
				// Each model receives the same settings object and the trigger name.
				switch (incidentSchedulerType)
				{
					case global::ZalriVio.Common.Enums.SchedulerType.OneTime:
						return new ScheduledPropertiesModel.OneTimeProperties(scheduler, triggerConfig.TriggerName);
					case global::ZalriVio.Common.Enums.SchedulerType.Hourly:
						return new ScheduledPropertiesModel.HourlyProperties(scheduler, triggerConfig.TriggerName);
					case global::ZalriVio.Common.Enums.SchedulerType.Daily:
						return new ScheduledPropertiesModel.DailyProperties(scheduler, triggerConfig.TriggerName);
					case global::ZalriVio.Common.Enums.SchedulerType.Weekly:
						return new ScheduledPropertiesModel.WeeklyProperties(scheduler, triggerConfig.TriggerName);
					case global::ZalriVio.Common.Enums.SchedulerType.Monthly:
						return new ScheduledPropertiesModel.MonthlyProperties(scheduler, triggerConfig.TriggerName);
					default:
						Log.Error($"[{triggerConfig.TriggerName}] Scheduler type : {incidentSchedulerType} is currently not supported ");
						return null;
				}
			}
			catch (Exception ex)
			{
				Log.Error($"[{triggerConfig.TriggerName}] Error in CreateScheduleProperties() - {ex}");
				return null;
			}
		}
	}
}
