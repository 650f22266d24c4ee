/*
 * Handles license-crossed requests on worker and active coordinator nodes. Only the
 * ShowMessageAndStopRunning status acts. In that case information sources are disconnected unless
 * the manager already reports a penalty, and an error titled "License Crossed" carrying the
 * request's message is added to the console engine's monitor error buffer. Leaving the cluster
 * runs OnStop.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WCFConnector.Contracts;
using ZalriVio.WCFConnector.Engines;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public class LicenseBreachHandler : ClusterBehavior, ILicenseBreachHandler, IClusterBehavior, IDisposable
	{
		private readonly IClusterController _clusterController;

		private readonly IInformationSourceManager _informationSourceManager;

		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.Stats");

		public LicenseBreachHandler(IClusterController clusterController, IInformationSourceManager informationSourceManager)
		{
			_clusterController = clusterController;
			_informationSourceManager = informationSourceManager;
		}

		public void InitializeComponents(IClusterController controller)
		{
		}

		public void LicenseWasCrossed(LicenseCrossedRequest crossedLicense)
		{
			// Any other status returns before the engine or the information sources are touched.
			if (crossedLicense.Status != eRestrictionCrossedStatus.ShowMessageAndStopRunning)
			{
				return;
			}
			// An explicit cast, so it throws InvalidCastException if the registered ISystem
			// service is some other type.
			paConsoleEngine engine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
			// Sources are disconnected with the crossed details only outside penalty, but the
			// error entry below is added in both cases.
			if (!_informationSourceManager.IsInPenalty())
			{
				_informationSourceManager.DisconnectAll(crossedLicense.Crossed, true);
			}
			ErrorInfo errorInfo = engine.MonitorErrorBuffer.AddError(eErrorStatus.General, "License Crossed", crossedLicense.Message);
		}

		protected override eNodePosition GetSupportedBehaviorPositions()
		{
			// Flags are combined, so the behavior is supported on both positions.
			return eNodePosition.Worker | eNodePosition.ActiveCoordinator;
		}

		protected override void OnExitCluster()
		{
			OnStop();
		}
	}
}
