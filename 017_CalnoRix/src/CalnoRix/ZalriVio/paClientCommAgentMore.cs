/*
 * Runs start, stop, restart, uninstall, upgrade and listening-port changes on the remote agent
 * from a thread-pool thread, reporting through an AgentControlState. After operations that leave
 * the agent running, it tries to reconnect. Failed attempts reschedule CheckConnection on the
 * engine's timer every five seconds for up to two minutes, and the monitor is signalled only when
 * that ends. A successful uninstall raises AfterUninstallAgent.
 */
using System;
using System.ServiceModel;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.WCF;
using CalnoRix.Security;
using CalnoRix.General;
using CalnoRix.General.Timers;
using System.Management;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio {
	public partial class paClientCommAgent {

		public event EventHandler<AfterUninstallAgentEventArgs> AfterUninstallAgent;

		/// <summary>
		/// No event is raised without a machine record.
		/// </summary>
		private void FireAfterUninstallAgent(paMachineRecord machine) {
			if (machine != null && AfterUninstallAgent != null) {
				AfterUninstallAgent(this, new AfterUninstallAgentEventArgs(machine));
			}
		}

		internal void PerformAgentControlAsync(AgentControlState state) {
			ThreadPool.QueueUserWorkItem(new WaitCallback(PerformAgentControlInternal), state);
		}

		/// <summary>
		/// Ignores work items that lack state or a machine record. Permissions are evaluated, and
		/// the agent's organization is ensured inside the user context, before the requested
		/// operation runs.
		/// </summary>
		private void PerformAgentControlInternal(object state) {
			AgentControlState setUp = state as AgentControlState;

			paMachineRecord machineRecord = null;
			if (setUp == null || (machineRecord = setUp.MachineRecord) == null) {
				return;
			}

			try {
				setUp.NeedRestart = false;
				setUp.OperationStarted();
				setUp.EvaluatePermissions();
				setUp.Progress = 3;
				oAgentProcessControl.EnterUserContext();
				oAgentProcessControl.EnsureUserOrganization(machineRecord.FQDN);

				// Start, Restart, a successful Upgrade and a port change on a running agent set
				// NeedRestart, which triggers a reconnect afterwards.
				switch (setUp.OperationType) {
					case AgentOperations.Start:
                        setUp.Description = "Starting service";
						oAgentProcessControl.Start();
						setUp.NeedRestart = true;
						break;
					case AgentOperations.Stop:
						setUp.Description = "Stopping service";
						oAgentProcessControl.Stop();
						break;
					case AgentOperations.Restart:
						setUp.Description = "Stopping service";
						oAgentProcessControl.Stop();
						setUp.Progress = 40;

						setUp.Description = "Starting service";
						oAgentProcessControl.Start();
						setUp.NeedRestart = true;
						break;

					case AgentOperations.Remove:
						setUp.Description = "Uninstalling service";
						oAgentProcessControl.UnInstall();
						break;

					case AgentOperations.Upgrade:
						if (UpgradeAgentVersion(setUp, false)) {
							setUp.NeedRestart = true;
						}
						else {
							setUp.Success = eTestState.Failed;
						}
						break;

					case AgentOperations.SetListeningPort:
						int iPort = setUp.Port;
						bool bRestart = false;
						// Ports below 1024 are rejected before anything changes.
						if (iPort < 1024) {
							throw new Exception("Port must be larger than 1024.");
						}
						setUp.Description = "Verifying configured port";
						int iCurrPort;
						bool bAgentIsRunning = oAgentProcessControl.IsRunning();

						// The port is changed only when IsPortOK reports it wrong. A running agent
						// is stopped to free the port, the record is updated, and the agent is
						// started again.
						if (!oAgentProcessControl.IsPortOK(iPort, out iCurrPort)) {
							setUp.Description = "Changing agent port";
							setUp.Progress = 12;
							oAgentProcessControl.SetListeningPort(iPort);

							//Need to stop the agent if it is running in order to release the port.
							if (bAgentIsRunning) {
								oAgentProcessControl.Stop();
							}

							machineRecord.SetListeningPort(iPort);

							bRestart = bAgentIsRunning;
						}
						if (bRestart) {
							setUp.Description = "Restarting remote agent";
							setUp.Progress = 80;
							oAgentProcessControl.Start();
							setUp.NeedRestart = true;
						}
						break;
				}
                // Without an engine there is no timer for retries, so reconnection is skipped.
                if (setUp.ZalriVioEngine == null) {
                    setUp.NeedRestart = false;
                }

				if (setUp.NeedRestart) {
					setUp.ReconnectingFrom = DateTime.Now;

					setUp.Description = "Establishing connection";
					setUp.Progress = 95;

					CheckConnection(setUp);
				}
				else {
					setUp.Success = eTestState.Success;
				}
			}
			catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> exp) {
				setUp.Success = eTestState.Failed;
				setUp.Description = exp.Detail.Message;
			}
			catch (Exception exp) {
				setUp.Success = eTestState.Failed;
				setUp.Description = sxDebug.GetRecursiveException(exp);
			}
			finally {
				oAgentProcessControl.ExitUserContext();

				// When a reconnect is pending, CheckConnection signals the monitor instead,
				// possibly later from a timer callback.
				if (!setUp.NeedRestart || setUp.ZalriVioEngine == null) {
					
					setUp.SignalMonitor();
				}
				if (setUp.OperationType == AgentOperations.Remove && setUp.Success == eTestState.Success) {
					FireAfterUninstallAgent(setUp.MachineRecord);
				}
			}
		}


		/// <summary>
		/// Each round checks for abort and for the two-minute window from ReconnectingFrom, then
		/// tries two opens. On failure it schedules itself on the engine's timer five seconds
		/// later; success or any error signals the monitor.
		/// </summary>
		private void CheckConnection(AgentControlState setUp) {
			try {
				if (setUp.IsAborted) {
					throw new Exception("Operation was aborted by the user.");
				}

				if (!setUp.NeedRestart) {
					return;
				}

				if (setUp.ReconnectingFrom.AddMinutes(2) < DateTime.Now) {
					throw new Exception("Failed to establish a successfull connection with the remote agent. Operation timeout.");
				}

				bool bOpen = false;
				try {
					bOpen = Open(2, true);
				}
				catch (Exception) { }

				if (bOpen) {
					this.GetAgentInfo();
					setUp.Success = eTestState.Success;
					setUp.SignalMonitor();
				}
				else {
					MultiTimerCallBack<AgentControlState> callBack = new MultiTimerCallBack<AgentControlState>(CheckConnection);
					setUp.ZalriVioEngine.MultiTaskTimer.AddGenericTask<AgentControlState>(DateTime.Now.AddSeconds(5), callBack, setUp);
				}
			}
			catch (Exception exp) {
				setUp.Success = eTestState.Failed;
				setUp.Description = sxDebug.GetRecursiveException(exp);
				setUp.SignalMonitor();
			}
		}

		/// <summary>
		/// Delegates the right or custom-permission check for a securable record to the security
		/// policy.
		/// </summary>
		private void Evaluate(ISecurableRecord record, string entryId) {
			SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record, entryId);
		}

        /// <summary>
        /// Calls the process control directly, without entering its user context.
        /// </summary>
        public void UpgradeAgent()
        {
            oAgentProcessControl.Upgrade();
        }

        public void StartAgent()
        {
            oAgentProcessControl.Start();
        }
	}
}
