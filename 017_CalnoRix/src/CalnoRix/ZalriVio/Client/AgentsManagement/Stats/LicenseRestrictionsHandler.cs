/*
 * Turns bursts of license-crossed events into one delayed check. LicenseCrossed schedules
 * HandleLicenseCrossed on a MultiTaskTimer one minute ahead. It does nothing if a check is already
 * pending or if a recent disconnect set _lastExecutionTime into the future. The check reads the
 * crossed state and status from the license cache. If the status says to stop running, it blocks
 * new checks for two minutes, reports a stats event with the crossed flags and quota figures, and
 * resets the crossed restrictions. Dispose releases the timer.
 */
using System;
using ZalriVio.WCFConnector.Engines;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.General.Timers;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public class LicenseRestrictionsHandler
	{
		private const int WaitIntervalInMinutes = 5;

		private readonly IClusterController _clusterController;

		private readonly ILicenseCacheObject _restrictionsManager;

		private ILog log = LogManager.GetLogger("LicenseRestrictionsHandler");

		private MultiTaskTimer timer;

		/// <summary>
		/// Set two minutes past the last stopping check; while it lies in the future, events are
		/// ignored. Its default, DateTime.MinValue, blocks nothing at first.
		/// </summary>
		private DateTime _lastExecutionTime;

		/// <summary>
		/// Set from scheduling until the check finishes, so events during the one-minute wait add
		/// no further tasks.
		/// </summary>
		private bool _crossedLicenseFlag;

		public LicenseRestrictionsHandler(IClusterController clusterController, ILicenseCacheObject restrictionsManager)
		{
			_clusterController = clusterController;
			_restrictionsManager = restrictionsManager;
			timer = new MultiTaskTimer();
		}

		public void LicenseCrossed(object sender, CrossedRestrictionsEventArgs e)
		{
			// An event at time t schedules a check at t plus one minute; a second event at t plus
			// 30 seconds returns here because the flag is set.
			if (_crossedLicenseFlag || CanRunSoon())
			{
				return;
			}
			_crossedLicenseFlag = true;
			timer.AddTask(DateTime.Now.AddMinutes(1.0), HandleLicenseCrossed, null);
		}

		private bool CanRunSoon()
		{
			return _lastExecutionTime > DateTime.Now;
		}

		public void HandleLicenseCrossed(object state)
		{
			CrossedLicense crossedLicense = _restrictionsManager.IsCrossedLicense();
			// Only ShowMessageAndStopRunning leads to the report and reset; other statuses just
			// clear the pending flag.
			eRestrictionCrossedStatus status = _restrictionsManager.ShowRestrictionCrossedMessage();
			if (status == eRestrictionCrossedStatus.ShowMessageAndStopRunning)
			{
				// A check at time t drops every event until t plus two minutes.
				_lastExecutionTime = DateTime.Now.AddMinutes(2.0);
				DisconnectDueToLicenseCrossed(crossedLicense, status, GetDefaultLogonText());
			}
			// Cleared whatever the status, so a later event can schedule a new check.
			_crossedLicenseFlag = false;
		}

		private string GetDefaultLogonText()
		{
			int licenses = _restrictionsManager.LicenseRestrictions.SessionsGrade;
			// The quota in the text is the licensed SessionsGrade, not the current one.
			return $"Your current license allows monitoring up to {licenses} licenses. Your current agents and other connections were disconnected.\r\nPlease exclude some machines from monitoring or consider upgrading your license.";
		}

		public void DisconnectDueToLicenseCrossed(CrossedLicense crossed, eRestrictionCrossedStatus status, string message)
		{
			LicenseCrossedReportEvent(crossed);
			// The event is reported first, then the crossed state in the cache is cleared.
			_restrictionsManager.ResetRestrictionsCrossed();
		}

		public void LicenseCrossedReportEvent(CrossedLicense crossed)
		{
			// Nothing is reported when no controller exists. LicenseExceededQuata is the current
			// grade minus the licensed one, boxed as an int, while the other values are strings: a
			// current grade of 120 against a quota of 100 gives 20.
			StatsController.GetController()?.ReportEvent("LicenseBreachDetection", "LicenseRestrictionsHandler", null, Tuple.Create<string, object>("IsAnyCrossedLicense", crossed.IsAnyCrossedLicense.ToString()), Tuple.Create<string, object>("IsCrossedGPServersLimit", crossed.IsCrossedGPServersLimit.ToString()), Tuple.Create<string, object>("IsCrossedLinux", crossed.IsCrossedLinux.ToString()), Tuple.Create<string, object>("IsCrossedNetScaler", crossed.IsCrossedNetScaler.ToString()), Tuple.Create<string, object>("IsSessionsCrossedLicense", crossed.IsSessionsCrossedLicense.ToString()), Tuple.Create<string, object>("SessionsGrade", _restrictionsManager.CurrentStatus.SessionsGrade.ToString()), Tuple.Create<string, object>("LicenseQuota", _restrictionsManager.LicenseRestrictions.SessionsGrade.ToString()), Tuple.Create<string, object>("LicenseExceededQuata", _restrictionsManager.CurrentStatus.SessionsGrade - _restrictionsManager.LicenseRestrictions.SessionsGrade), Tuple.Create<string, object>("LicenseClassType", _restrictionsManager.LicenseRestrictions.ClassType));
		}

		public void Dispose()
		{
			timer?.Dispose();
		}
	}
}
