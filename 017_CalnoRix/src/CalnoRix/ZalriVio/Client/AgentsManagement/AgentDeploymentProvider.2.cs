using System;
using System.Diagnostics;
using System.Management;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.General;
using log4net;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public partial class AgentDeploymentProvider : IAgentDeploymentProvider
    {
        /// <summary>
        /// Returns false rather than throwing. On any failure the item is marked Failed with phase
        /// -1 and the exception text as its description. The remote management link is always
        /// disposed.
        /// </summary>
        private async Task<bool> Install_DotNet4_5(paMachineSetupItem SetupItem)
        {
            paRemoteManagement remoteManagement = LinkToRemoteManagement(SetupItem, this.oUserCtx, true);

            try
            {
                string sRemoteMachine = remoteManagement.sRemoteMachine;

                SetupItem.Success = eTestState.Waiting;
                SetupItem.SetProgressByPhase(1);
                SetupItem.Description = $"Verifying compatible operating system version";
                string sLocalizedOperatingSystem;
                var oOSVersion = remoteManagement.GetOSVersionUsingWMI(out sLocalizedOperatingSystem);

                // Versions below 6.2 are rejected, e.g. 6.1 fails and 6.2 or 10.0 pass. The
                // exception is caught below and turned into a failed setup item.
                if (oOSVersion.Major < 6 || (oOSVersion.Major == 6 && oOSVersion.Minor < 2)) // this is windows 7
                {
                    string sInstallationOsIssue = $"ZalriVio supports installing .Net4.5 framework only on supported machines";
                    throw new Exception($"{sInstallationOsIssue}.\r\nVersion found on {sRemoteMachine} - {sLocalizedOperatingSystem}.");           
                }

                var sDismCommand = $@"powershell.exe Enable-WindowsOptionalFeature -Online -FeatureName NetFx4-AdvSrvs";
                SetupItem.Description = $"Running command line '{sDismCommand}' on the remote machine.";
                SetupItem.SetProgressByPhase(2);

                int iProc = remoteManagement.StartProcessUsingWMI(sDismCommand, false);

                DateTime
                    dStart = DateTime.Now,
                    dEnd = dStart.Add(TimeSpan.FromMinutes(2));


                // Start polling every 1 second for process termination
                while (DateTime.Now < dEnd)
                {
                    try
                    {
                        
                        using (var oProc = remoteManagement.GetProcess(iProc))
                        {
                            // A null process means the remote process has exited, which ends the
                            // poll early. Exceptions from the lookup are swallowed so that a
                            // transient WMI error keeps polling until the two-minute deadline.
                            if (oProc == null) break;
                        }
                    }
                    catch (Exception e)
                    {
                    }

                    await Task.Delay(1000);
                }
                
                // After the remote process is gone (or after the two-minute poll), a fixed 30
                // second pause precedes verification, so each successful install costs at least 30
                // seconds beyond the process run time.
                await Task.Delay(30000);
               
                #region workaround, due to dots notification validation steps after install , where still 4.0 is detected at this point.

                SetupItem.SetProgressByPhase(4);
                SetupItem.Description = "Verifying installation result";
                var preRequisitesManager = new paPreRequisitesTester(sRemoteMachine,remoteManagement.oUserContext);
                preRequisitesManager.oTimeout = new TimeSpan(0, 0, 5); // Reducing timewait with remote registry before checking wmi timeout .

                string out_Msg = string.Empty;
                var isVerified = false;
                var dEnd1 = DateTime.Now.AddSeconds(10);
                // Verification retries for up to 10 seconds, about once per second. A failed test
                // with an empty message is retried, while a non-empty message means registry
                // access failed and aborts at once.
                while((dEnd1.Subtract(DateTime.Now)).TotalSeconds > 0)
                {
                    out_Msg = string.Empty;
                    if (preRequisitesManager.TestDotNet45(out out_Msg))
                    {
                        isVerified = true;
                        break;
                    } else
                    {
                        if (!string.IsNullOrEmpty(out_Msg))
                        {
                            throw new Exception($"Could not verify installation result. There was an error accessing remote registry using WMI.\r\n{out_Msg}");
                        }
                    }
                    await Task.Delay(1000);
                }

                if (!isVerified)
                {
                    throw new Exception("Failed validating if DotNet installation completed successfully due to operation timeout.");
                }

                #endregion
                return true;
            }
            catch (Exception e)
            {
                SetupItem.SetProgressByPhase(-1);
                SetupItem.Success = eTestState.Failed;
                SetupItem.DotNet = eTestState.Failed;
                SetupItem.Description = sxDebug.GetRecursiveException(e);
                return false;
            }
            finally
            {
                remoteManagement?.Dispose();
            }
        }

        private async Task StartAgentControl(paMachineSetupItem SetupItem)
        {
            SetupItem.Success = eTestState.Waiting;
            SetupItem.OperationStarted();

            try
            {
                // ExecuteAgentControl may replace the item, so the returned state is the one
                // checked and later removed from _operations.
                SetupItem = await _taskFactory.StartNew<AgentControlState>(ExecuteAgentControl, SetupItem);

                if (SetupItem.Success == eTestState.Success && SetupItem.NeedRestart)
                {
                    SetupItem.Description = "Establishing connection";
                    SetupItem.Progress = 95;

                    log_CAM.Debug($"StartAgentControl {SetupItem.OperationType}, {SetupItem.Description} - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");
                    // verify if the service restarted
                    paMachineSetupItem res = await CheckConnection(SetupItem, TimeSpan.FromMinutes(2));
                    // CheckConnection returns the same item it was given, so this cast holds for
                    // the AgentControlState passed in.
                    SetupItem = (AgentControlState)res;
                }
            }
            catch (Exception e)
            {
                SetupItem.Success = eTestState.Failed;
                SetupItem.Description = sxDebug.GetRecursiveException(e);
            }
            finally
            {
                // Removal and EndOperation run on success, failure and exception alike, so the
                // operation is never left registered.
                lock (_operationsLock)
                    _operations.Remove(SetupItem.Guid);

                SetupItem.EndOperation();
            }
        }

        /// <summary>
        /// An agent that already answers is reported as a skipped success, so nothing is installed.
        /// Otherwise the .NET check must pass before waiting for the agent to connect.
        /// </summary>
        public async Task RunSetupAsync(paMachineSetupItem SetupItem, bool SkipDeployNotification = false)
        {
            SetupItem.Description = "";

            log_CAM.Debug($"RunSetupAsync start - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");

            Stopwatch setupTimer = new Stopwatch();
            try
            {
                // Timing starts before the abort check, so an aborted setup still reports its
                // elapsed time in the finally block.
                setupTimer.Start();
                SetupItem.CheckAborted();
                if (channelFactory.TryGetExistingConnectivity(SetupItem.ComputerName, SetupItem.Port, out cuAgentInfo oItem))
                {
                    log_CAM.Debug($"RunSetupAsync, agent already installed - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");

                    SetupItem.OperationSkipped = true;
                    SetupItem.SetProgressByPhase(7);
                    SetupItem.Success = eTestState.Success;
                    SetupItem.Description = "Success";
                    SetupItem.bReady = true;
                    SetUpdatedAgentUserIdentity(SetupItem, oItem);
                    return;
                }

                {
                    var haveDotNet = await _taskFactory.StartNew<bool>(CheckDotNetInstalled, SetupItem);
                    if(haveDotNet)
                    {
                        SetupItem.Description = "Validating connection";
                        SetupItem = await CheckConnection(SetupItem, TimeSpan.FromMinutes(2));

                        // If the connection did not succeed, CheckConnection has already set
                        // Success and Description, so no else branch is needed here.
                        if (SetupItem.Connection == eTestState.Success)
                        {
                            SetupItem.SetProgressByPhase(7);
                            SetupItem.Success = eTestState.Success;
                            SetupItem.Description = "Success";
                            SetupItem.bReady = true;
                        }
                    } else
                    {
                        SetupItem.Success = eTestState.Failed;
                        SetupItem.SetProgressByPhase(-1);
                    }
                }
            }
            catch (Exception e)
            {
                SetupItem.Success = eTestState.Failed;
                SetupItem.Description = sxDebug.GetRecursiveException(e);
                SetupItem.SetProgressByPhase(-1);
            }
            finally
            {
                // Stats and the completion notification run on every path, including the early
                // return for an existing agent and the failure paths.
                var elapsedMs = setupTimer.ElapsedMilliseconds;
                StatsController.GetController()?.ReportEvent("InstallAndStartAgent", nameof(AgentDeploymentProvider), SetupItem.Description,
                    Tuple.Create<string, object>("ComputerName", SetupItem.ComputerName),
                    Tuple.Create<string, object>("ConnectionState", SetupItem.Connection.ToString()),
                    Tuple.Create<string, object>("PingSucceeded", SetupItem.CheckPing),
                    Tuple.Create<string, object>("SetupStatus", SetupItem.Success.ToString()),
                    Tuple.Create<string, object>("SetupTimeMs", elapsedMs)
                    );

                // The Agent Manager is deployed only when notifications are not skipped,
                // regardless of whether setup succeeded.
                if (!SkipDeployNotification)
                {
                    OnDeploymentTaskCompleted(SetupItem);
                    if (this.EnableAgentManager)
                    {
                        log_CAM.Debug($"RunSetupAsync - in finally before deploying Agent Manager - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");
                        DeployAgentManager(SetupItem);
                        log_CAM.Debug($"RunSetupAsync - in finally after deploying Agent Manager - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");
                    }
                }
            }
            log_CAM.Debug($"RunSetupAsync end - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)} - state : {SetupItem.Description}");
        }

        private async Task<paMachineSetupItem> CheckConnection(paMachineSetupItem SetupItem, TimeSpan ConnectionTimeout)
        {
            log_CAM.Debug($"CheckConnection start - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)}");

            try
            {
                DateTime
                    dStart = DateTime.Now;

                // A negative timeout is clamped to zero. The do-while loop still makes one
                // connectivity check before timing out.
                if (ConnectionTimeout.TotalSeconds < 0)
                    ConnectionTimeout = TimeSpan.FromSeconds(0);

                do
                {
                    if (channelFactory.TryGetExistingConnectivity(SetupItem.ComputerName, SetupItem.Port, out cuAgentInfo oItem))
                    {
                        SetupItem.Connection = eTestState.Success;
                        SetupItem.Success = eTestState.Success;
                        SetupItem.Progress = 100;
                        SetUpdatedAgentUserIdentity(SetupItem, oItem);
                        ClearDotNetIssues(SetupItem.Guid);
                        return SetupItem;
                    }
                    // Connectivity is polled every 5 seconds, so a 2 minute timeout gives about 24
                    // attempts.
                    await Task.Delay(5000);
                }
                while (DateTime.Now < dStart.Add(ConnectionTimeout));

                throw new TimeoutException("Operation was timed out.");
            }
            catch (OldVersionException e)
            {
                SetupItem.Success = eTestState.Failed;
                SetupItem.Description = $"An older version of the agent is currently running (version {e.VersionFound})";
                SetupItem.bDiferentVersionDiscovered = true;
                SetupItem.oDiferentVersion = e.VersionFound;
                SetupItem.SetProgressByPhase(-1);
                return SetupItem;
            }
            catch (Exception e)
            {
                SetupItem.Success = eTestState.Failed;
                SetupItem.Description = $"Failed to open connection to remote agent. {sxDebug.GetRecursiveException(e)}";
                log_CAM.Error($"CheckConnection error - {(string.IsNullOrEmpty(SetupItem.FQDN) ? SetupItem.ComputerName : SetupItem.FQDN)} - state : {SetupItem.Description}");
                return SetupItem;
            }
        }

        async Task<paMachineSetupItem> CheckDotNet(paMachineSetupItem SetupItem)
        {
            try
            {
                var result = await PreRequisites.CheckDotNet(SetupItem,this.oUserCtx);
                if (result)
                {
                    SetupItem.DotNet = eTestState.Success;
                }
                else
                {
                    SetupItem.Success = eTestState.Failed;
                    SetupItem.DotNet = eTestState.Failed;
                    SetupItem.SignalMonitor();
                    return SetupItem;
                }

                // Prerequisites were just checked, so they are skipped for the deployment. The
                // original flag is put back afterwards. If RunDeploymentAsync throws, it is not
                // restored.
                var tempSkipPreRequisiteCheckFlag = SetupItem.SkipPreRequisites;
                SetupItem.SkipPreRequisites = true; 
                await RunDeploymentAsync(SetupItem, true);
                SetupItem.SkipPreRequisites = tempSkipPreRequisiteCheckFlag; // reverting   
            }
            finally
            {
                // Cleanup runs even when the .NET check fails and returns early.
                lock (_operationsLock)
                    _operations.Remove(SetupItem.Guid);

                SetupItem.EndOperation();
            }

            return SetupItem;
        }

        private async Task RunHypervisorActionAsync(paMachineSetupItem SetupItem, string action, IActionTarget actionTarget)
        {
            TaskCompletionSource<paAction> tcs = new TaskCompletionSource<paAction>();

            try
            {
                ExtetnsionAssemblyCollection param = BuildHypervisorData(SetupItem, action);
                ActionPropertyBag
                baParams = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25").CreateDefaultActionPropertyBag();

                baParams.TrySetValue("OperationCode", OperationCode.Install);
                baParams.TrySetValue("targetAgentGuid", actionTarget.Id.ToString());
                baParams.TrySetValue("ExtensionData", param);

                ActionConfig actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25");
                actionConfig.PropertyBag = baParams;

                paAction oAction = InstructionFactory.CreateFactory().CreateAction(actionConfig, null,GetUser(),"Console",false,null);

                (await actionTarget.StartActionAsync(oAction)).OnActionStatusChanged((a,d)=>{
                    if(a.Status==ActionStatus.Done)
                        tcs.TrySetResult(a);
                    else if(a.Status == ActionStatus.Error)
                        tcs.TrySetException(new Exception(a.Message+"\n"+a.Data));
                });
            }
            catch(Exception e)
            {
                tcs.TrySetException(e);
            }
            // The caller awaits the action's terminal status, not just its start: the task
            // completes only when a status callback reports Done or Error, or setup throws. With
            // no such status it never completes.
            await tcs.Task;
        }
    }
}
