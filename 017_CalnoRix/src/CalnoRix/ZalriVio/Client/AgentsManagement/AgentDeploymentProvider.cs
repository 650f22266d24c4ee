/*
 * Runs agent lifecycle operations against remote computers: plain deployment, deployment preceded
 * by a .NET feature install, start, stop, restart, uninstall, upgrade, master-image install and
 * listening-port changes. Each public entry point builds a setup item for the computer and
 * registers a DeploymentTask in a map keyed by the computer's Guid, so a machine has at most one
 * operation in flight. It then launches the work in the background, and the blocking remote calls
 * run on a scheduler capped at MaxDeploymentConcurrency. When an operation finishes, its code
 * removes the map entry and calls EndOperation. Alongside the agent, the companion agent manager
 * service is stopped, started, installed or removed. The class also installs hypervisor extensions
 * through an agent connection and marks a remote organization id as secured.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.ServiceModel;
using System.Threading.Tasks;
using log4net;
using CalnoRix;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentManager;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Deployment;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Sessions;
using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Hypervisors;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class AgentDeploymentProvider : IAgentDeploymentProvider
	{
		#region Private Members
		/// <summary>
		/// Shared by every operation: it answers whether an agent is already reachable, supplies
		/// the permission, identity and restriction collaborators, and is handed to the
		/// prerequisite testers.
		/// </summary>
		protected IAgentChannelFactory channelFactory;
		private IConnectionPermissionEvaluator _connectionPermissionEvaluator;
		private IConnectionUserIdentityProvider _userIdentityProvider;
		private IAgentConnectionRestrictionValidator _restrictionValidator;
		/// <summary>
		/// Holds one entry per computer Guid for as long as an operation on that machine is
		/// unfinished; CreateDeploymentTask reads it to detect a duplicate or a conflicting
		/// operation.
		/// </summary>
		private Dictionary<Guid, DeploymentTask> _deploymentTasksMap = new Dictionary<Guid, DeploymentTask>();
		/// <summary>
		/// Guards _deploymentTasksMap. The public operation methods take it and then call
		/// CreateDeploymentTask, which takes it again; this works because C# lock is re-entrant on
		/// the same thread.
		/// </summary>
		private object _tasksLock = new object();
		private ISystem _remotingManager;
		/// <summary>
		/// Caps how many blocking remote setup or control calls run at once; _taskFactory queues
		/// work onto it, while the outer Task.Run wrappers only await that work.
		/// </summary>
		private LimitedConcurrencyLevelTaskScheduler _lcts;
		private TaskFactory _taskFactory;
		private int _concurrency;
		/// <summary>
		/// Set by SetServiceMode; it switches IsAutoDeployEnabled from the IsAutoDeploy option to
		/// IsAutoDeployFromMonitor.
		/// </summary>
		private bool _svcMode;
		private readonly paEventLog _paEventLog;
		/// <summary>
		/// Computer Guids whose .NET prerequisite check failed while OfferInstallDotNet was set.
		/// The set is locked on itself rather than on _tasksLock, and CheckConnection clears a Guid
		/// once that agent answers.
		/// </summary>
		private HashSet<Guid> _newDotnetDeplymentIssues = new HashSet<Guid>();
		private bool _checkPrerequisites;
		private readonly IAuthKeyPairProvider _authProvider;
		private bool _checkPing;
		private bool _extractLocally;
		private bool _enableAgentManager;
		private AgentSettingsModel _deploymentOptions;
		#endregion

		/// <summary>
		/// log records errors and warnings only, while log_CAM also traces each step's start and
		/// end for a machine.
		/// </summary>
		protected static readonly ILog log = LogManager.GetLogger("AgentDeploymentProvider");
		protected static readonly ILog log_CAM = LogManager.GetLogger("AgentManagerDeployment");
		#region Public Props

		public paEventLog EventLog => _paEventLog;

		public bool CheckPrerequisites
		{
			get { return _checkPrerequisites; }
			set
			{
				_checkPrerequisites = value;
			}
		}

		public IAuthKeyPairProvider AuthProvider => _authProvider;

		public bool CheckPing
		{
			get { return _checkPing; }
			set
			{
				_checkPing = value;
			}
		}

		public bool ExtractLocally
		{
			get { return _extractLocally; }
			set
			{
				_extractLocally = value;
			}
		}

		public bool EnableAgentManager
		{
			get { return _enableAgentManager; }
			set
			{
				_enableAgentManager = value;
			}
		}

		/// <summary>
		/// The setter resizes the live scheduler, so work already queued obeys the new limit
		/// without recreating _taskFactory.
		/// </summary>
		public int MaxDeploymentConcurrency
		{
			get { return _concurrency; }
			set
			{
				_concurrency = value;
				_lcts.ChangeConcurrencyLevel(value);
			}
		}

		/// <summary>
		/// Read each time an agent is started. When it is true, start paths may install the agent
		/// service if it is missing; when false, they only start an existing service.
		/// </summary>
		public bool IsAutoDeployEnabled
		{
			get { return (_svcMode ? DeploymentOptions.IsAutoDeployFromMonitor : DeploymentOptions.IsAutoDeploy); }
		}

		public AgentSettingsModel DeploymentOptions
		{
			get
			{
				return _deploymentOptions;
			}

			private set
			{
				_deploymentOptions = value;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Starts with a concurrency of 100, prerequisite checks on and the default settings model.
		/// The permission evaluator, identity provider and restriction validator are read once from
		/// the channel factory and may be null; the code checks for null before using them.
		/// </summary>
		public AgentDeploymentProvider(IAgentChannelFactory channelFactory, IAuthKeyPairProvider authProvider, ISystem serviceProvider)
		{
			_remotingManager = serviceProvider;
			this.channelFactory = channelFactory;
			_concurrency = 100;
			_lcts = new LimitedConcurrencyLevelTaskScheduler(_concurrency);
			_taskFactory = new TaskFactory(_lcts);
			_connectionPermissionEvaluator = channelFactory.ConnectionPermissionsEvaluator;
			_userIdentityProvider = channelFactory.UserIdentity;
			_restrictionValidator = channelFactory.RestrictionValidator;
			CheckPrerequisites = true;
			_authProvider = authProvider;
			DeploymentOptions = AgentSettingsModelHelper.DefaultModel;
			_paEventLog = new paEventLog(string.Empty);
		}

		public void SetServiceMode()
		{
			_svcMode = true;
		}
		#endregion

		#region ApplyDeploymentOptions
		/// <summary>
		/// The flags are copied into each setup item when its task is created, so new options
		/// affect later operations only, not tasks already running.
		/// </summary>
		public void ApplyDeploymentOptions(AgentSettingsModel options)
		{
			DeploymentOptions = options;
			CheckPing = options.CheckPing;
			CheckPrerequisites = options.CheckPreRequisites;
			ExtractLocally = options.ExtractLocal;
			EnableAgentManager = options.EnableAgentManager;
		}
		#endregion

		#region StartAgent
		/// <summary>
		/// Every operation entry point follows this pattern: register or look up the task under the
		/// lock, and only when no entry existed start the background work. A duplicate of the same
		/// operation returns the running task; a conflicting one returns an already-failed task.
		/// </summary>
		public DeploymentTask StartAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.Start, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region StoptAgent
		public DeploymentTask StoptAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.Stop, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region RestartAgent
		public DeploymentTask RestartAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.Restart, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region UninstallAgent
		public DeploymentTask UninstallAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.Remove, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region UpgradeAgent
		public DeploymentTask UpgradeAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.Upgrade, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region InstallAgentAsMasterImage
		public DeploymentTask InstallAgentAsMasterImage(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.InstallAsMasterImage, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		#region ChangeAgentPort
		/// <summary>
		/// The port to apply is taken from computer.iPort when the setup item is built;
		/// PerformAgentControl validates it and applies it.
		/// </summary>
		public DeploymentTask ChangeAgentPort(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				var task = CreateDeploymentTask(computer, AgentOperations.SetListeningPort, out bool exists);
				if (exists)
					return task;

				task.JobTask = RunAgentControlAsync((AgentControlState)task.SetupItem);
				return task;
			}
		}
		#endregion

		/// <summary>
		/// Plain deployment goes through RunSetupAsync with isPartOfDotNetSetup false, so that
		/// method's finally block clears the map entry and may deploy the agent manager.
		/// </summary>
		public virtual DeploymentTask DeployAgent(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				DeploymentTask task = CreateDeploymentTask(computer, AgentOperations.Deployment, out bool exists);
				if (exists)
					return task;

				task.JobTask = Task.Run(async () =>
				{
					await RunSetupAsync(task.SetupItem, false);
				});
				return task;
			}
		}

		/// <summary>
		/// JobTask completes with the setup item itself, so the caller can read the .NET and setup
		/// results from it after awaiting.
		/// </summary>
		public DeploymentTask DeployAgentWithDotnet(cuComputerTreeItem computer)
		{
			lock (_tasksLock)
			{
				DeploymentTask task = CreateDeploymentTask(computer, AgentOperations.DotNetDeployment, out bool exists);
				if (exists)
					return task;

				task.JobTask = Task.Run<paMachineSetupItem>(async () =>
				{
					return await SetupWithDotNetAsync(task.SetupItem);
				});
				return task;
			}
		}

		/// <summary>
		/// Lets a caller tell whether the last setup or upgrade failed on the .NET check with an
		/// install offer, for example to propose DeployAgentWithDotnet.
		/// </summary>
		public bool HasDotNetIssues(Guid computerId)
		{
			lock (_newDotnetDeplymentIssues)
			{
				return _newDotnetDeplymentIssues.Contains(computerId);
			}
		}
		
		public void ClearDotNetIssues(Guid computerId)
		{
			lock (_newDotnetDeplymentIssues)
			{
				_newDotnetDeplymentIssues.Remove(computerId);
			}
		}

		/// <summary>
		/// Locks on the dictionary object, not on _tasksLock.
		/// </summary>
		public bool HasOnGoingTask(Guid computerId, out DeploymentTask task)
		{
			lock (_deploymentTasksMap)
			{
				return _deploymentTasksMap.TryGetValue(computerId, out task);
			}
		}

		/// <summary>
		/// Returns either the new registered task, the running task of the same operation, or a new
		/// task already failed with AnotherTaskRunning; the failed one is never put in the map.
		/// existing is true in the last two cases, and callers then return without starting work.
		/// </summary>
		protected DeploymentTask CreateDeploymentTask(cuComputerTreeItem computer, AgentOperations operation, out bool existing)
		{
			DeploymentTask task = CreateDeploymentTaskForComputer(computer, operation);

			existing = false;
			DeploymentTask runningTask;
			var id = task.SetupItem.Guid;
			lock (_tasksLock)
			{
				// Keyed by the computer Guid only. For example, a Stop request while a Start is
				// running on the same machine takes the else branch below.
				if (_deploymentTasksMap.TryGetValue(id, out runningTask))
				{
					existing = true;

					//Either the same task is running on the machine and the task is already existed, or
					//Another task was performed, and since this one exists this means that last task was not done yet 
					if (runningTask.SetupItem.OperationType == operation)
						return runningTask;
					else
					{
						// This task is left out of the map, so the running operation keeps its
						// entry and finishes normally.
						task.AnotherTaskRunning = true;
						var ex = new InvalidOperationException("The machine already has another operation in progress");
						task.HandleSetupFailure(ex);
						return task;
					}
				}
				else
					_deploymentTasksMap[id] = task;
			}
			return task;
		}

		/// <summary>
		/// Deployment operations get a plain paMachineSetupItem carrying ping and prerequisite
		/// flags. Upgrade and master-image install get an AgentControlState that honours the
		/// prerequisite flag, and every other operation gets an AgentControlState with neither.
		/// Connection details and global options are copied in last for all kinds.
		/// </summary>
		private DeploymentTask CreateDeploymentTaskForComputer(cuComputerTreeItem computer, AgentOperations operationType)
		{
			paMachineSetupItem setupItem;
			// new Guid(string) throws FormatException when ObjectGuid is not a Guid string, and
			// the caller gets the exception before anything is registered.
			Guid computerId = new Guid(computer.ObjectGuid);
			switch (operationType)
			{
				case AgentOperations.Deployment:
				case AgentOperations.DotNetDeployment:
					setupItem = new paMachineSetupItem();
					setupItem.Guid = computerId;
					setupItem.CheckPing = CheckPing;
					setupItem.SkipPreRequisites = !CheckPrerequisites;
					break;
				case AgentOperations.Upgrade:
				case AgentOperations.InstallAsMasterImage:
					setupItem = new AgentControlState(computerId, operationType);
					setupItem.SkipPreRequisites = !CheckPrerequisites;
					break;
				default:
					setupItem = new AgentControlState(computerId, operationType);
					break;
			}
			setupItem.ComputerName = computer.sName;
			setupItem.FQDN = computer.sFQDN;
			setupItem.DomainDnsName = computer.DomainDnsName;
			setupItem.NetBios = computer.NetBios;
			setupItem.Port = computer.iPort;
			setupItem.FrameworkVersion = (FrameworkVersion)computer.FrameworkTypeCode;
			// Install mode is the inverse of the temporary-mode option.
			setupItem.bInstallMode = !DeploymentOptions.IsTemporaryMode;
			setupItem.ExtractLocal = ExtractLocally;
			setupItem.EnableAgentManager = EnableAgentManager;
			return new DeploymentTask(setupItem);
		}

		/// <summary>
		/// Runs PerformAgentControl on the capped scheduler. If that operation succeeded and asked
		/// for a restart check, it waits up to two minutes for the agent to answer. Whatever
		/// happens, the map entry is removed and EndOperation is called in the finally block.
		/// </summary>
		protected Task RunAgentControlAsync(AgentControlState state)
		{
			Task task = Task.Run(async () =>
			{
				try
				{
					// PerformAgentControl catches its own failures and returns the same state
					// object; this catch handles failures of the scheduling or of the later
					// connection check.
					state = await _taskFactory.StartNew<AgentControlState>(PerformAgentControl, state);

					// Only Start, Restart, a successful Upgrade or master-image install, and a
					// port change that restarted the agent set NeedRestart, so Stop, Remove and an
					// unchanged port skip the connection wait.
					if (state.Success == eTestState.Success && state.NeedRestart)
					{
						state.Description = "Establishing connection";
						state.Progress = 95;
						log_CAM.Debug($"StartAgentControl {state.OperationType}, {state.Description} - {(!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName)}");
						state = (AgentControlState)await CheckConnection(state, TimeSpan.FromMinutes(2));
					}
				}
				catch (Exception ex)
				{
					state.Success = eTestState.Failed;
					state.Description = ex.GetRecursiveException();
				}
				finally
				{
					// Removing the entry before EndOperation means that by the time completion is
					// signalled, a new operation on this machine is no longer rejected.
					lock (_tasksLock)
					{
						_deploymentTasksMap.Remove(state.Guid);
					}
					state.EndOperation();
				}
			});
			return task;
		}

		/// <summary>
		/// Skips installation when the agent already answers. Otherwise it runs the blocking
		/// RunSetup on the capped scheduler and, if that returns true, waits for the agent to
		/// connect. Failures become a Failed state rather than an exception. When
		/// isPartOfDotNetSetup is true, the caller owns map cleanup and no agent manager is
		/// deployed.
		/// </summary>
		private async Task RunSetupAsync(paMachineSetupItem state, bool isPartOfDotNetSetup = false)
		{
			state.Description = "";
			log_CAM.Debug("RunSetupAsync start - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
			var watch = new Stopwatch();
			try
			{
				try
				{
					watch.Start();
					state.CheckAborted();

					// An agent that is already reachable counts as a successful, skipped
					// deployment, and its framework details are copied into the state.
					if (channelFactory.TryGetExistingConnectivity(state.ComputerName, state.Port, out cuAgentInfo agentInfo))
					{
						log_CAM.Debug("RunSetupAsync, agent already installed - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
						state.OperationSkipped = true;
						state.SetProgressByPhase(7);
						state.Success = eTestState.Success;
						state.Description = "Success";
						state.bReady = true;
						SetRemoteAgentProps(state, agentInfo);
						return;
					}

					// If RunSetup returns true but the agent never connects, CheckConnection has
					// already set Success to Failed and a description, so this branch leaves those
					// values as they are.
					if (await _taskFactory.StartNew<bool>(RunSetup, state))
					{
						state.Description = "Validating connection";
						// CheckConnection fills in the same object and returns it, so this
						// reassignment does not replace the caller's reference.
						state = await CheckConnection(state, TimeSpan.FromMinutes(2));
						if (state.Connection == eTestState.Success)
						{
							state.SetProgressByPhase(7);
							state.Success = eTestState.Success;
							state.Description = "Success";
							state.bReady = true;
						}
					}
					else
					{
						state.Success = eTestState.Failed;
						state.SetProgressByPhase(-1);
					}
				}
				catch (Exception ex)
				{
					state.Success = eTestState.Failed;
					state.Description = ex.GetRecursiveException();
					state.SetProgressByPhase(-1);
				}
			}
			finally
			{
				var elapsed = watch.ElapsedMilliseconds;

				// Reported even on the early-return and failure paths, because it runs in finally.
				// The Stopwatch keeps its elapsed time if an exception happens after Start.
				StatsController.GetController()?.ReportEvent("InstallAndStartAgent", nameof(AgentDeploymentProvider), state.Description,
					Tuple.Create("ComputerName", (object) state.ComputerName),
					Tuple.Create("ConnectionState", (object) state.Connection.ToString()),
					Tuple.Create("PingSucceeded", (object) state.CheckPing),
					Tuple.Create("SetupStatus", (object) state.Success.ToString()),
					Tuple.Create("SetupTimeMs", (object) elapsed));

				// The dotnet path skips this block: SetupWithDotNetAsync removes the entry itself,
				// and the agent manager is not deployed on that path.
				if (!isPartOfDotNetSetup)
				{
					OnDeploymentTaskCompleted(state);
					if (EnableAgentManager)
					{
						log_CAM.Debug("RunSetupAsync - in finally before deploying Agent Manager - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
						InstallAgentManager(state);
						log_CAM.Debug("RunSetupAsync - in finally after deploying Agent Manager - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
					}
				}
			}
			log_CAM.Debug("RunSetupAsync end - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName) + " - state : " + state.Description);
		}

		/// <summary>
		/// Installs the .NET feature first, then runs the normal setup with prerequisite checks
		/// forced off. The finally block removes the map entry and calls EndOperation whether or
		/// not the install worked.
		/// </summary>
		private async Task<paMachineSetupItem> SetupWithDotNetAsync(paMachineSetupItem state)
		{
			try
			{
				if (await InstallDotNetAsync(state))
				{
					state.DotNet = eTestState.Success;
				}
				else
				{
					state.Success = eTestState.Failed;
					state.DotNet = eTestState.Failed;
					state.SignalMonitor();
					return state;
				}

				// The .NET install has just run, so the follow-up setup skips the prerequisite
				// test. The caller's original flag is put back afterwards so the setup item does
				// not keep the override.
				bool skipPreRequisites = state.SkipPreRequisites;
				state.SkipPreRequisites = true;
				await RunSetupAsync(state, true);
				state.SkipPreRequisites = skipPreRequisites;
			}
			finally
			{
				lock (_tasksLock)
				{
					_deploymentTasksMap.Remove(state.Guid);
				}
				state.EndOperation();
			}
			return state;
		}

		/// <summary>
		/// Checks the OS version over WMI and starts the feature install command remotely. It polls
		/// until the process disappears or two minutes pass, waits a further 30 seconds, then
		/// confirms through the remote registry. Every failure is turned into a false result with
		/// the state marked Failed.
		/// </summary>
		private async Task<bool> InstallDotNetAsync(paMachineSetupItem state)
		{
			paProcessControl control = CreateMachineControlForComputer(state, _remotingManager, true);
			try
			{
				string remoteMachine = control.sRemoteMachine;
				state.Success = eTestState.Waiting;
				state.SetProgressByPhase(1);
				state.Description = "Verifying compatible operating system version";

				Version osVersion = control.GetOSVersionUsingWMI(out string osDescription);
				// Anything below version 6.2 is rejected. For example, 6.1 fails the second test
				// and 6.3 or 10.0 pass.
				if (osVersion.Major < 6 || (osVersion.Major == 6 && osVersion.Minor < 2))
				{
					string message = "ZalriVio supports installing .Net4.5 framework only on supported machines";
					throw new Exception(string.Format("{0}.\r\nVersion found on {1} - {2}.", message, remoteMachine, osDescription));
				}

				string command = "powershell.exe Enable-WindowsOptionalFeature -Online -FeatureName NetFx4-AdvSrvs";
				state.Description = string.Format("Running command line '{0}' on the remote machine.", command);
				state.SetProgressByPhase(2);
				int processId = control.StartProcessUsingWMI(command, false);

				// The loop ends early only when GetProcess returns null, meaning the process has
				// exited; errors while querying are swallowed and polled again after a second.
				DateTime processTimeout = DateTime.Now.Add(TimeSpan.FromMinutes(2));
				while (DateTime.Now < processTimeout)
				{
					// A failed WMI query is treated like a still-running process, so a transient
					// error does not end the wait early.
					try
					{
						using (ManagementBaseObject process = control.GetProcess(processId))
						{
							if (process == null)
								break;
						}
					}
					catch (Exception)
					{
					}
					await Task.Delay(1000);
				}

				// A fixed 30-second pause follows the process exit before the result is checked.
				await Task.Delay(30000);

				state.SetProgressByPhase(4);
				state.Description = "Verifying installation result";
				var tester = new paPreRequisitesTester(remoteMachine, control.oUserContext);
				// Each registry test gets five seconds, and the retry window is ten seconds from
				// here, so about one to three attempts fit depending on how long each takes.
				tester.oTimeout = new TimeSpan(0, 0, 5);
				string error = string.Empty;
				bool installed = false;
				DateTime verifyTimeout = DateTime.Now.AddSeconds(10);
				while (verifyTimeout.Subtract(DateTime.Now).TotalSeconds > 0)
				{
					error = string.Empty;
					if (tester.TestDotNet45(out error))
					{
						installed = true;
						break;
					}

					// A false result with an error text means the registry could not be read,
					// which aborts at once; a false result without error is retried after a
					// second.
					if (!string.IsNullOrEmpty(error))
						throw new Exception(string.Format("Could not verify installation result. There was an error accessing remote registry using WMI.\r\n{0}", error));

					await Task.Delay(1000);
				}

				if (!installed)
					throw new Exception("Failed validating if DotNet installation completed successfully due to operation timeout.");

				return true;
			}
			catch (Exception ex)
			{
				state.SetProgressByPhase(-1);
				state.Success = eTestState.Failed;
				state.DotNet = eTestState.Failed;
				state.Description = ex.GetRecursiveException();
				return false;
			}
			finally
			{
				control.Dispose();
			}
		}

		/// <summary>
		/// Polls the channel factory about every five seconds until the agent answers or the
		/// timeout passes. On success it sets Connection, Success and Progress 100 and copies the
		/// agent's framework data. On failure it returns the state marked Failed instead of
		/// throwing; an older running version is recorded separately.
		/// </summary>
		private async Task<paMachineSetupItem> CheckConnection(paMachineSetupItem state, TimeSpan timeout)
		{
			log_CAM.Debug("CheckConnection start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			try
			{
				var start = DateTime.Now;

				// A negative timeout is treated as zero. The do-while still probes once, so zero
				// means a single immediate check.
				if (timeout.TotalSeconds < 0)
					timeout = TimeSpan.FromSeconds(0);

				// With the two-minute timeout used by callers, the loop probes about 24 times, one
				// probe plus a five-second delay per pass, before the TimeoutException below.
				do
				{
					if (channelFactory.TryGetExistingConnectivity(state.ComputerName, state.Port, out cuAgentInfo agentInfo))
					{
						state.Connection = eTestState.Success;
						state.Success = eTestState.Success;
						state.Progress = 100;

						SetRemoteAgentProps(state, agentInfo);

						// A reachable agent proves any earlier .NET problem on this machine is
						// gone.
						ClearDotNetIssues(state.Guid);

						return state;
					}

					await Task.Delay(5000);
				}
				while (DateTime.Now < start.Add(timeout));

				throw new TimeoutException("Operation was timed out.");
			}
			catch (OldVersionException ex)
			{
				// The found version is stored on the state so the UI can offer an upgrade instead
				// of treating this as a plain connection failure.
				state.Success = eTestState.Failed;
				state.Description = $"An older version of the agent is currently running (version {ex.VersionFound})";
				state.bDiferentVersionDiscovered = true;
				state.oDiferentVersion = ex.VersionFound;
				state.SetProgressByPhase(-1);
				return state;
			}
			catch (Exception ex)
			{
				state.Success = eTestState.Failed;
				state.Description = "Failed to open connection to remote agent. " + ex.GetRecursiveException();
				log_CAM.Error("CheckConnection error - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) + " - state : " + state.Description);
				return state;
			}
		}

		/// <summary>
		/// Every remote call in this class goes through this method, targeting the FQDN when
		/// present and the plain computer name otherwise. agentControl false yields an agent
		/// manager control, which callers cast to AgentManagerProcessControl.
		/// </summary>
		private paProcessControl CreateMachineControlForComputer(paMachineSetupItem state, ISystem remotingMgr, bool agentControl = true)
		{
			paUserContext ctx = CreateRemotingContext(state, out string computer);

			if (agentControl)
			{
				return paProcessControl.CreateAgentControl(computer, state.bInstallMode, ctx, state.FrameworkVersion, remotingMgr, state.ExtractLocal, AuthProvider);
			}
			else
			{
				return CalnoRix.ZalriVio.Client.AgentManager.AgentManagerProcessControl.CreateAgentManagerControl(computer, ctx);
			}
		}

		private static paUserContext CreateRemotingContext(paMachineSetupItem state, out string computer)
		{
			var ctx = new paUserContext();
			ctx.TargetDomainDnsName = state.DomainDnsName;
			ctx.TargetMachineDnsName = state.FQDN;
			computer = (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName);
			return ctx;
		}

		/// <summary>
		/// The setup task is started on the capped scheduler and not awaited, so this method
		/// returns before the agent manager is installed. The catch here sees only errors raised
		/// while scheduling; RunAgentManagerSetup handles its own failures.
		/// </summary>
		private void InstallAgentManager(paMachineSetupItem state)
		{
			log_CAM.Debug("DeployAgentManager start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			try
			{
				_taskFactory.StartNew<bool>(RunAgentManagerSetup, state);
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to install ZalriVio Real Time Agent Manager service for machine - {0} - {1}", !string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName, ex);
				log.Error(message);
				log_CAM.Error(message);
				this.EventLog.ForceLog(message, EventLogEntryType.Error, 1403, true);
			}
			log_CAM.Debug("DeployAgentManager end - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
		}

		/// <summary>
		/// Runs the agent manager prerequisite test and then installs or upgrades and starts the
		/// service. The agent's result is combined with its own to write one warning to the event
		/// log whenever either side failed. It returns false only when an exception escapes those
		/// steps.
		/// </summary>
		private bool RunAgentManagerSetup(object setupState)
		{
			paMachineSetupItem state = (paMachineSetupItem)setupState;
			log_CAM.Debug("RunAgentManagerSetup start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);

			// Captures the agent's result before anything here runs, so the messages below
			// describe both installs.
			bool success = state.Success == eTestState.Success;
			string amDescription = string.Empty;

			try
			{
				control.EnterUserContext();
				AgentManagerPreRequisitesTester prereqTester = new AgentManagerPreRequisitesTester(control, state, channelFactory);
				bool isAgentManagerSetupSuccessful = prereqTester.TestPreRequisites(out string info, out int eventId);

				// Prerequisites are tested first. The install runs only if they pass, and its
				// result overwrites the flag; info then carries whichever failure reason came
				// last.
				if (!isAgentManagerSetupSuccessful || !(isAgentManagerSetupSuccessful = InstallOrUpgradeAndStartAgentManager(control, out info)))
				{
					amDescription = success
						? $"The ZalriVio Agent was successfully installed on machine: " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) +
						  $". However, the installation of the ZalriVio Agent Manager failed: Reason: {info}"
						: $"The ZalriVio Agent and ZalriVio Agent Manager installations failed on machine: " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN);
				}
				else if (!success)
				{
					// The agent manager succeeded but the agent did not, so the warning asks the
					// user to retry the agent alone.
					amDescription = "The ZalriVio Agent installation failed, however, the installation of the ZalriVio Agent Manager was completed successfully. Please check the agent prerequisites and install the agent again.";
				}

				if (!string.IsNullOrEmpty(amDescription))
				{
					EventLog.ForceLog(amDescription, EventLogEntryType.Warning, eventId, true);
					log_CAM.Warn(amDescription);
				}
			}
			catch (Exception ex)
			{
				string message = string.Format("Agent Manager Service setup has failed for machine - {0}, {1}", string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN, ex);
				log.Error(message);
				log_CAM.Error(message);
				EventLog.ForceLog(message, EventLogEntryType.Error, 1403, true);
				return false;
			}
			finally
			{
				control.ExitUserContext();
				control.Dispose();
			}

			log_CAM.Debug("RunAgentManagerSetup end - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));

			return true;
		}

		/// <summary>
		/// Uses Upgrade for both first install and upgrade, then starts the service. The two steps
		/// are separate so info names which one failed, and Start is not attempted after a failed
		/// Upgrade.
		/// </summary>
		private bool InstallOrUpgradeAndStartAgentManager(AgentManagerProcessControl control, out string info)
		{
			info = string.Empty;
			log_CAM.Debug("InstallOrUpgradeAndStartAgentManager start - " + control.sRemoteMachine);
			try
			{
				control.Upgrade();
			}
			catch (Exception ex)
			{
				info = string.Format("ZalriVio Real Time Agent Manager Service installation has failed on machine {0} - {1}", control.sRemoteMachine, ex);
				log.Error(info);
				log_CAM.Error(info);
				return false;
			}

			try
			{
				control.Start();
			}
			catch (Exception ex)
			{
				info = string.Format("Failed to start ZalriVio Real Time Agent Manager Service on machine {0} - {1}", control.sRemoteMachine, ex);
				log.Error(info);
				log_CAM.Error(info);
				return false;
			}

			log_CAM.Debug("InstallOrUpgradeAndStartAgentManager end - " + control.sRemoteMachine);
			return true;
		}

		/// <summary>
		/// Used by the plain deployment path; the removal and EndOperation happen in one locked
		/// block.
		/// </summary>
		protected void OnDeploymentTaskCompleted(paMachineSetupItem oState)
		{
			lock (_tasksLock)
			{
				_deploymentTasksMap.Remove(oState.Guid);
				oState.EndOperation();
			}
		}

		/// <summary>
		/// Copies framework details reported by a live agent into the setup state.
		/// </summary>
		private static void SetRemoteAgentProps(paMachineSetupItem state, cuAgentInfo agentInfo)
		{
			state.FrameworkFlags = agentInfo.FrameWork;
			state.FrameworkVersion = GetFrameworkVersionByRuntimeVersion(agentInfo.RuntimeVersion);
			state.FrameworkReleaseNumber = agentInfo.ReleaseNumber;
		}

		public static FrameworkVersion GetFrameworkVersionByRuntimeVersion(int runtimeVersion)
		{
			if (runtimeVersion == 2)
				return FrameworkVersion.Net4;

			return FrameworkVersion.Net2;
		}

		/// <summary>
		/// Runs on the capped scheduler. It takes the agent manager's state once up front, applies
		/// permission and organization checks, then performs the requested operation. Success is
		/// set at the end unless the .NET check failed. Exceptions become a Failed state with a
		/// description, and the remote control's user context is always exited and the control
		/// disposed.
		/// </summary>
		private AgentControlState PerformAgentControl(object state)
		{
			AgentControlState client = (AgentControlState)state;

			paProcessControl control = CreateMachineControlForComputer(client, _remotingManager);
			// Taken before the operation changes anything, so Restart and the port change can
			// bring the agent manager back to how they found it. This call logs and swallows its
			// own errors, reporting false.
			bool isAgentManagerExistAndRunning = IsAgentManagerExistAndRunning(client, out bool isProcessRunning);
			log_CAM.Debug($"PerformAgentControlAsync Agent {client.OperationType}, Agent Manager exists = {isAgentManagerExistAndRunning}, AgentManager is running = {isProcessRunning} - {(!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName)}");
			try
			{
				client.NeedRestart = false;
				// NeedRestart is reset for this run, and the permission evaluator may throw to
				// stop the operation before any remote call.
				client.StartNewOperation();
				if (_connectionPermissionEvaluator != null)
					_connectionPermissionEvaluator.EvaluateProcessControlPremissions(client);

				client.Progress = 3;
				control.EnterUserContext();

				// Throws when the remote machine's organization is not allowed for the current
				// user, which the generic catch turns into a failure.
				ValidateDeplymentOrganizationRestrictions(client.FQDN, control);

				switch (client.OperationType)
				{
					case AgentOperations.Start:
						client.Description = "Starting service";
						if (EnableAgentManager)
						{
							StartAgentManagerAndAgent(control, client);
						}
						else
						{
							StartAgentService(control);
						}
						// Start always asks RunAgentControlAsync to wait for the agent to connect
						// afterwards.
						client.NeedRestart = true;
						break;

					case AgentOperations.Stop:
						client.Description = "Stopping service";
						// The agent manager is stopped first when its process is running,
						// presumably so it does not start the agent again right after
						// control.Stop.
						if (isProcessRunning)
							StopAgentManager(client);
						control.Stop();
						break;

					case AgentOperations.Restart:
						client.Description = "Stopping service";
						if (isProcessRunning)
							StopAgentManager(client);
						control.Stop();

						client.Progress = 40;
						client.Description = "Starting service";
						// The agent is restarted through the agent manager only when the manager
						// existed before; otherwise the agent service is started on its own.
						if (isAgentManagerExistAndRunning)
						{
							StartAgentManagerAndAgent(control, client);
						}
						else
						{
							StartAgentService(control);
						}
						client.NeedRestart = true;
						break;

					case AgentOperations.Remove:
						client.Description = "Uninstalling service";
						// The agent manager is removed before the agent; its failure is only
						// logged, so the agent uninstall still runs.
						UninstallAgentManager(client);

						control.UnInstall(client);
						break;

					case AgentOperations.Upgrade:
					case AgentOperations.InstallAsMasterImage:
						if (isProcessRunning)
							StopAgentManager(client);

						// A false return means the .NET prerequisite failed. DotNet is marked
						// Failed so the success assignment after the switch is skipped.
						if (UpgradeAgentVersion(control, client))
							client.NeedRestart = true;

						else
						{
							client.DotNet = eTestState.Failed;
							client.Success = eTestState.Failed;
						}

						// The agent manager was stopped above if it was running, and it is
						// reinstalled and started here in the background when the option is on.
						if (EnableAgentManager)
							InstallAgentManager(client);

						break;

					case AgentOperations.SetListeningPort:
						int port = client.Port;
						bool restartRequired = false;

						// Ports below 1024 are rejected; 1024 itself passes this check.
						if (port < 1024)
							throw new Exception("Port must be larger than 1024.");
						client.Description = "Verifying configured port";
						log_CAM.Debug("PerformAgentControlAsync " + client.Description + " - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName));
						bool wasRunning = control.IsRunning();
						// A port that is already OK means nothing changes: OperationSkipped is set
						// and, with no restart, the client's restore state becomes Disconnected.
						if (!control.IsPortOK(port, out int _))
						{
							client.Description = "Changing agent port";
							log_CAM.Debug("PerformAgentControlAsync " + client.Description + " - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName));
							client.Progress = 12;
							control.SetListeningPort(port);

							if (wasRunning)
							{
								client.Description = "Stopping service";
								log_CAM.Debug("PerformAgentControlAsync " + client.Description + " - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName));

								if (isProcessRunning)
								{
									StopAgentManager(client);
								}

								control.Stop();

								client.Progress = 40;

								client.Description = "Starting service";
								log_CAM.Debug("PerformAgentControlAsync " + client.Description + " - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName));

								if (isAgentManagerExistAndRunning)
								{
									StartAgentManagerAndAgent(control, client);
								}
								else
								{
									StartAgentService(control);
								}
							}
							// A restart check is needed only when the agent was running before the
							// change; a stopped agent stays stopped on its new port.
							restartRequired = wasRunning;
						}
						else
						{
							client.OperationSkipped = true;
						}

						if (restartRequired)
						{
							client.Description = "Restarting remote agent";
							log_CAM.Debug("PerformAgentControlAsync " + client.Description + " - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName));
							client.Progress = 80;

							// The agent was started just above through the same branch.
							// StartAgentManagerAndAgent is called again only when the agent
							// manager is not running now, and the direct-start branch starts the
							// agent service a second time.
							if (isAgentManagerExistAndRunning)
							{
								// if IsAgentManagerRunning was true the StartAgentManagerAndAgent() was already called from SetListeningPort().
								if (!IsAgentManagerRunning(client))
								{
									StartAgentManagerAndAgent(control, client); 
								}
							}
							else
							{
								StartAgentService(control); 
							}

							client.NeedRestart = true;
						}
						else
						{
							client.SetRestoreState(eClientState.Disconnected);
						}
						break;
				}

				// Upgrade failures on the .NET check set DotNet to Failed, so they keep their
				// Failed result; every other path that reaches here succeeds.
				if (client.DotNet != eTestState.Failed)
				{
					client.Success = eTestState.Success;
				}
			}
			catch (AgentInstallUpgradeException ex)
			{
				client.Success = eTestState.Failed;
				client.Description = ex.Message;
				log_CAM.Error("PerformAgentControlAsync upgrade agent error - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName) + ", state description: " + client.Description);
				// The upgrade stopped the agent manager before failing, so it is reinstalled and
				// restarted to leave the machine with a working manager.
				if (isAgentManagerExistAndRunning)
				{
					InstallAgentManager(client);
				}
			}
			catch (FaultException<ExceptionDetail> ex)
			{
				client.Success = eTestState.Failed;
				client.Description = ex.Detail.Message;
				log_CAM.Error("PerformAgentControlAsync FaultException error - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName) + ", state description: " + client.Description);
			}
			catch (Exception ex)
			{
				client.Success = eTestState.Failed;
				client.Description = ex.GetRecursiveException();
				log_CAM.Error("PerformAgentControlAsync error - " + (!string.IsNullOrEmpty(client.FQDN) ? client.FQDN : client.ComputerName) + ", state description: " + client.Description);
			}
			finally
			{
				control.ExitUserContext();
				control.Dispose();
			}
			return client;
		}

		/// <summary>
		/// The check runs only when both collaborators were supplied by the channel factory;
		/// otherwise deployment proceeds without it.
		/// </summary>
		private void ValidateDeplymentOrganizationRestrictions(string fqdn, paProcessControl control)
		{
			if ((_userIdentityProvider != null) && (_restrictionValidator != null))
			{
				OrganizationId remoteOrgId = control.GetRemoteOrganizationId(fqdn);
				_restrictionValidator.ValidateDeplymentOrganizationRestrictions(remoteOrgId, _userIdentityProvider);
			}
		}

		/// <summary>
		/// Starts the agent by starting the agent manager, falling back to a direct agent start
		/// when the manager cannot be started. With auto-deploy on, the agent service is installed
		/// first if missing.
		/// </summary>
		private void StartAgentManagerAndAgent(paProcessControl control, AgentControlState state)
		{
			if (IsAutoDeployEnabled)
			{
				log_CAM.Debug("StartAgentManagerAndAgent inside IsAutoDeployEnabled - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
				control.InstallIfNotExists();
			}

			// StartAgentManager reports failure by returning false, never by throwing, so the
			// direct start is the fallback.
			if (!StartAgentManager(state))
			{
				StartAgentService(control);
			}
		}

		/// <summary>
		/// Failures are logged as warnings and swallowed, so the agent operation that follows still
		/// runs.
		/// </summary>
		private void StopAgentManager(paMachineSetupItem state)
		{
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);
			log_CAM.Debug("StopAgentManager start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));

			try
			{
				control.Stop();
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to stop the Agent Manager on {0} because of - {1}", string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN, ex);
				log.Warn(message);
				log_CAM.Warn(message);
				EventLog.ForceLog(message, EventLogEntryType.Warning);
			}
			finally
			{
				control.Dispose();
			}

			log_CAM.Debug("StopAgentManager end - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
		}

		/// <summary>
		/// Returns true only when the remote Start call returned without throwing; any exception is
		/// logged and gives false.
		/// </summary>
		private bool StartAgentManager(AgentControlState state)
		{
			log_CAM.Debug("StartAgentManager start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			bool success = false;
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);

			try
			{
				control.Start();
				success = true;
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to start the Agent Manager on machine {0} - {1}", (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN), ex);
				log.Warn(message);
				log_CAM.Warn(message);
				EventLog.ForceLog(message, EventLogEntryType.Warning);
				success = false;
			}
			finally
			{
				control.Dispose();
			}

			log_CAM.Debug($"StartAgentManager end - {(!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName)}, success: {success}");

			return success;
		}

		/// <summary>
		/// Progress moves from 5 to 10 for this step before the agent uninstall continues it;
		/// errors are logged, not rethrown.
		/// </summary>
		private void UninstallAgentManager(paMachineSetupItem state)
		{
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);
			log_CAM.Debug("UninstallAgentManager start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			try
			{
				state.Progress = 5;
				control.UnInstall(state);
				state.Progress = 10;
				this.EventLog.ForceLog("ZalriVio Real Time Agent Manager service was uninstalled successfully", EventLogEntryType.Information);
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to UnInstall ZalriVio Real Time Agent Manager service on {0} - {1}", string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN, ex);
				log.Error(message);
				log_CAM.Error(message);
				this.EventLog.ForceLog(message, EventLogEntryType.Error);
			}
			finally
			{
				control.Dispose();
			}
			log_CAM.Debug("UninstallAgentManager end - " + (!string.IsNullOrEmpty(state.FQDN) ? state.FQDN : state.ComputerName));
		}

		/// <summary>
		/// The return value says whether the service exists and is running, and the out value says
		/// whether its process is running. A failed query reports false for the return value and
		/// whatever the out value held when the query threw.
		/// </summary>
		private bool IsAgentManagerExistAndRunning(paMachineSetupItem state, out bool IsProcessRunning)
		{
			log_CAM.Debug("IsAgentManagerExistAndRunning start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			bool isServiceExist = false;
			IsProcessRunning = false;
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);

			try
			{
				isServiceExist = control.IsServiceExistAndRunning(out IsProcessRunning);
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to check if the Agent Manager exists on machine {0} - {1}", string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN, ex);
				log.Warn(message);
				log_CAM.Warn(message);
				EventLog.ForceLog(message, EventLogEntryType.Warning);
				isServiceExist = false;
			}
			finally
			{
				control.Dispose();
			}

			log_CAM.Debug($"IsAgentManagerExistAndRunning end - {(string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN)}, exists: {isServiceExist}, running: {IsProcessRunning}");

			return isServiceExist;
		}

		/// <summary>
		/// Unlike IsAgentManagerExistAndRunning, this checks only whether the service runs, and
		/// treats any query failure as not running.
		/// </summary>
		private bool IsAgentManagerRunning(paMachineSetupItem state)
		{
			log_CAM.Debug("IsAgentManagerRunning start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			bool isServiceExist = false;
			AgentManagerProcessControl control = (AgentManagerProcessControl)CreateMachineControlForComputer(state, _remotingManager, false);

			try
			{
				isServiceExist = control.IsRunning();
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to check if the Agent Manager is running on machine {0} - {1}", string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN, ex);
				log.Warn(message);
				log_CAM.Warn(message);
				EventLog.ForceLog(message, EventLogEntryType.Warning);
				isServiceExist = false;
			}
			finally
			{
				control.Dispose();
			}

			log_CAM.Debug($"IsAgentManagerRunning end - {(string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN)}, running: {isServiceExist}");

			return isServiceExist;
		}

		/// <summary>
		/// With auto-deploy on, control.Start is used, which may install the service when needed;
		/// otherwise StartWithoutInstall only starts an existing service.
		/// </summary>
		private void StartAgentService(paProcessControl control)
		{
			if (IsAutoDeployEnabled)
			{
				log_CAM.Debug("StartAgentService inside IsAutoDeployEnabled - " + control.sRemoteMachine);
				control.Start();
			}
			else
			{
				control.StartWithoutInstall();
			}
		}

		/// <summary>
		/// Upgrades remote service version running on a remote machine.
		/// </summary>
		public bool UpgradeAgentVersion(paProcessControl oAgentProcessControl, paMachineSetupItem oState)
		{
			// Three phases: a .NET check, replacing agent files, then port check and start.
			// Progress moves to 33, 67 and 100, and the state is marked ready. A .NET failure
			// returns false, while a failure in the later phases throws
			// AgentInstallUpgradeException carrying the state's description.
			oState.Success = eTestState.Waiting;
			oState.SetProgressByPhase(1);
			oState.Description = string.Empty;

			try
			{
				log_CAM.Debug("UpgradeAgentVersion start - " + oAgentProcessControl.sRemoteMachine);

				AgentPrerequisiteTester tester = new AgentPrerequisiteTester(oAgentProcessControl, oState, channelFactory);
				// When OfferInstallDotNet is set, the machine is recorded for HasDotNetIssues;
				// returning false tells PerformAgentControl to mark DotNet as Failed.
				if (!tester.PrerequisitsDotNetFrameworkTest())
				{
					if (oState.OfferInstallDotNet)
					{
						lock (_newDotnetDeplymentIssues)
						{
							if (!_newDotnetDeplymentIssues.Contains(oState.Guid))
								_newDotnetDeplymentIssues.Add(oState.Guid);
						}
					}

					return false;
				}

				// An agent already marked ready skips installing and starting and reports success
				// at 100 percent.
				if (oState.bReady)
				{
					oState.Install = eTestState.Skip;
					oState.Run = eTestState.Skip;
					oState.Connection = eTestState.Skip;
					oState.Success = eTestState.Success;
					oState.Progress = 100;
					oState.Description = "The server agent is ready to use.";
					return true;
				}
				else
				{
					oState.CheckAborted();
					oAgentProcessControl.Upgrade(oState);
					oState.Install = eTestState.Success;
					oState.Progress = 33;
				}
			}
			catch (Exception ex)
			{
				oState.Install = eTestState.Failed;
				// The description includes the client's own version number, so it says which
				// version the agent files failed to reach.
				oState.Description = "Failed to replace agent files to match version " + ZalriVio.Utils.Version.ToString() + ". " + ex.GetRecursiveException();
				oState.SetProgressByPhase(-1);
				oState.Success = eTestState.Failed;
				throw new AgentInstallUpgradeException(oState.Description);
			}

			try
			{
				oState.CheckAborted();
				oAgentProcessControl.VarifyListeningPort(oState.Port);
				oAgentProcessControl.Start();
				oState.Run = eTestState.Success;
				oState.Progress = 67;
			}
			catch (Exception ex)
			{
				oState.Run = eTestState.Failed;
				oState.Description = "Failed to start agent. " + ex.GetRecursiveException();
				oState.SetProgressByPhase(-1);
				oState.Success = eTestState.Failed;
				throw new AgentInstallUpgradeException(oState.Description);
			}

			// Connection is left as Skip; when NeedRestart is set, RunAgentControlAsync checks the
			// connection afterwards.
			oState.Connection = eTestState.Skip;
			oState.Progress = 100;
			oState.Success = eTestState.Success;
			oState.bReady = true;
			log_CAM.Debug($"UpgradeAgentVersion end - {oAgentProcessControl.sRemoteMachine}, state: {oState.Success}, state description: {oState.Description}");

			return true;
		}

		/// <summary>
		/// Runs on the capped scheduler for plain deployments. It enters the remote user context,
		/// tests prerequisites, records a possible .NET issue, then installs and starts the agent.
		/// It returns false on any failure, with the reason in the state's description.
		/// </summary>
		private bool RunSetup(object state)
		{
			paMachineSetupItem oState = (paMachineSetupItem)state;
			log_CAM.Debug("RunSetup start - " + (string.IsNullOrEmpty(oState.FQDN) ? oState.ComputerName : oState.FQDN));
			paProcessControl control = CreateMachineControlForComputer(oState, _remotingManager);
			var watch = new Stopwatch();
			try
			{
				watch.Start();
				control.EnterUserContext();

				AgentPrerequisiteTester tester = new AgentPrerequisiteTester(control, oState, channelFactory);
				// A false result leaves the state as the tester set it; only the .NET issue set is
				// updated here.
				if (!tester.TestPreRequisites())
				{
					if (oState.OfferInstallDotNet)
					{
						lock (_newDotnetDeplymentIssues)
						{
							if (!_newDotnetDeplymentIssues.Contains(oState.Guid))
								_newDotnetDeplymentIssues.Add(oState.Guid);
						}
					}

					return false;
				}

				return InstallAndStart(control, oState);
			}
			catch (Exception ex)
			{
				oState.Description = ex.Message;
				oState.Success = eTestState.Failed;
				return false;
			}
			finally
			{
				// The user context is exited and statistics are reported here for success, failure
				// and exception paths alike.
				var elapsed = watch.ElapsedMilliseconds;
				control.ExitUserContext();

				StatsController.GetController()?.ReportEvent("InstallAndStartAgent", nameof(AgentDeploymentProvider), oState.Description,
					Tuple.Create("ComputerName", (object) oState.ComputerName),
					Tuple.Create("ConnectionState", (object) oState.Connection.ToString()),
					Tuple.Create("PingSucceeded", (object) oState.CheckPing),
					Tuple.Create("SetupStatus", (object) oState.Success.ToString()),
					Tuple.Create("SetupTimeMs", (object) elapsed));

				log_CAM.Debug("RunSetup end - " + (string.IsNullOrEmpty(oState.FQDN) ? oState.ComputerName : oState.FQDN) + ", state: " + (string.IsNullOrEmpty(oState.FQDN) ? oState.ComputerName : oState.FQDN));
			}
		}

		/// <summary>
		/// Installs and starts the agent as two separate steps, each marking its own field Success
		/// or Failed and returning false with a description on error. A ready agent short-circuits
		/// to success after a best-effort port check.
		/// </summary>
		private bool InstallAndStart(paProcessControl control, paMachineSetupItem state)
		{
			log_CAM.Debug("InstallAndStart start - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN));
			// Errors from the port check in this branch are ignored, so an agent that is already
			// ready still succeeds.
			if (state.bReady == true)
			{
				state.Install = eTestState.Skip;
				state.Run = eTestState.Skip;
				state.Connection = eTestState.Skip;
				state.Success = eTestState.Success;
				state.Description = "The server agent is ready to use.";
				try
				{
					control.VarifyListeningPort(state.Port);
				}
				catch (Exception)
				{
				}
				state.SetProgressByPhase(7);
				log_CAM.Debug("InstallAndStart in bReady finish - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) + ", state: " + state.Description);
				return true;
			}

			try
			{
				state.CheckAborted();
				state.Description = "Installing remote component";

				ValidateDeplymentOrganizationRestrictions(state.FQDN, control);

				// An existing agent explicitly bound to another port blocks deployment. For
				// example, a requested 50000 against a configured 40800 throws with 40800 in the
				// message.
				if (control.HasExplicitlyDifferentPort(state.Port, out int actualPort))
				{
					throw new Exception($"ZalriVio agent already exists on this machine and is configured to use port {actualPort}. Please modify your agent deployment settings to use this port number");
				}

				// actualPort of -1 is treated as an agent without an explicit port. The message
				// treats such an agent as using 40705, so a running one conflicts with any other
				// requested port; with 40705 requested, or no running agent, installation goes on.
				if (actualPort == -1)
				{
					if (state.Port != 40705 &&
						control.IsRunning())
					{
						throw new Exception("ZalriVio agent already exists on this machine and is configured to use port 40705. Please modify your agent deployment settings to use this port number");
					}
				}

				control.VarifyListeningPort(state.Port);

				control.Install();
				state.Install = eTestState.Success;
				state.SetProgressByPhase(5);
			}
			catch (Exception ex)
			{
				state.Install = eTestState.Failed;
				state.Description = "Failed to install agent. " + ex.GetRecursiveException();
				log_CAM.Error("InstallAndStart - Installing remote component - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) + ", state: " + state.Description);
				return false;
			}

			try
			{
				state.CheckAborted();
				state.Description = "Starting remote component";
				control.Start();
				state.Run = eTestState.Success;
				state.SetProgressByPhase(6);
			}
			catch (Exception ex)
			{
				state.Run = eTestState.Failed;
				state.Description = "Failed to start agent. " + ex.GetRecursiveException();
				log_CAM.Error("InstallAndStart - Starting remote component - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) + ", state: " + state.Description);
				return false;
			}
			log_CAM.Debug("InstallAndStart end - " + (string.IsNullOrEmpty(state.FQDN) ? state.ComputerName : state.FQDN) + ", state: " + state.Description);
			return true;
		}

		/// <summary>
		/// Sends an extension-install action to the connected agent with the assemblies chosen for
		/// the runtime and hypervisor type. It then awaits a completion source that finishes when
		/// the action reports Finished, or when building or starting the action throws. Success
		/// completes normally; any other result throws with the action's message.
		/// </summary>
		public async Task InstallHypervisorExtension(AgentConnection connection, string runtime, int hyervisorType)
		{
			// Both the status callback and the catch block complete this source, and TrySet keeps
			// the first outcome if both fire.
			var resultTask = new TaskCompletionSource<paAction>();
			try
			{
				ExtetnsionAssemblyCollection extensionData = CreateExtensionAssemblies(runtime, hyervisorType);

				var paProps = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25").CreateDefaultActionPropertyBag();

				paProps.TrySetValue("OperationCode", 4);
				paProps.TrySetValue("targetAgentGuid", connection.Id.ToString());
				paProps.TrySetValue("ExtensionData", extensionData);

				var actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25");
				actionConfig.PropertyBag = paProps;

				var actionContext = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().CreateAction(actionConfig, null, GetUser(), "Console", false, null);

				var inActionContext = await connection.StartActionAsync(actionContext);
				// Only the Finished status completes the task; earlier status changes are ignored,
				// so the await below lasts until the action reports Finished.
				inActionContext.OnActionStatusChanged((action, date) =>
				{
					if (action.eExecutionStatus != eActionState.Finished)
						return;
					if (action.eResult == eActionResult.Success)
						resultTask.TrySetResult(action);
					else
						resultTask.TrySetException(new Exception(action.sMessage));
				});
			}
			catch (Exception e)
			{
				resultTask.TrySetException(e);
			}

			await resultTask.Task;
		}

		/// <summary>
		/// Virtual so a subclass can supply a different user for the started action.
		/// </summary>
		public virtual UserScope GetUser()
		{
			return paUserInfo.Current;
		}

		/// <summary>
		/// Picks embedded assemblies by hypervisor type and runtime prefix. Runtimes starting with
		/// v2 get one build of each assembly, those starting with v4 get the other, and any other
		/// prefix throws ExtensionNotInstalledException.
		/// </summary>
		private ExtetnsionAssemblyCollection CreateExtensionAssemblies(string runtime, int hyervisorType)
		{
			var extensionAssemblies = new ExtetnsionAssemblyCollection();

			switch (hyervisorType)
			{
				case 0: //VC
					{
						// For example, runtime "v4.0.30319" fails this test, passes the v4 check
						// below and gets the second pair of resources.
						if (runtime.StartsWith("v2"))
						{
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "Vim25Service.dll", AssemblyName = "Vim25Service, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477", Content = global::FolderTreeSync.ClientResources.Vim25Service });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "Vim25Service.XmlSerializers.dll", AssemblyName = "Vim25Service.XmlSerializers.dll, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477", Content = global::FolderTreeSync.ClientResources.Vim25Service_XmlSerializers });
						}
						else
						{
							if (!runtime.StartsWith("v4"))
								throw new ExtensionNotInstalledException(string.Format("Error while installing extension. Failed to find Vim25Service files for runtime {0}", runtime));

							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "Vim25Service.dll", AssemblyName = "Vim25Service, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477", Content = global::FolderTreeSync.ClientResources.Vim25Service45 });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "Vim25Service.XmlSerializers.dll", AssemblyName = "Vim25Service.XmlSerializers.dll, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477", Content = global::FolderTreeSync.ClientResources.Vim25Service_XmlSerializers45 });
						}
						break;
					}
				case 1: //Citrix
					{
						if (runtime.StartsWith("v2"))
						{
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "XenServer.dll", AssemblyName = "XenServer, Version=6.5.0.0, Culture=neutral, PublicKeyToken=a9122cc80fba8740", Content = global::FolderTreeSync.ClientResources.XenServer });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "CookComputing.XmlRpcV2.dll", AssemblyName = "CookComputing.XmlRpcV2.dll, Version=2.1.0.6, Culture=neutral, PublicKeyToken=0291d06f112bdfad", Content = global::FolderTreeSync.ClientResources.CookComputing_XmlRpcV2 });
						}
						else
						{
							if (!runtime.StartsWith("v4"))
								throw new ExtensionNotInstalledException(string.Format("Error while installing extension. Failed to find XenServer files for runtime {0}", runtime));

							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "XenServer.dll", AssemblyName = "XenServer, Version=6.5.0.0, Culture=neutral, PublicKeyToken=a9122cc80fba8740", Content = global::FolderTreeSync.ClientResources.XenServer45 });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "CookComputing.XmlRpcV2.dll", AssemblyName = "CookComputing.XmlRpcV2.dll, Version=2.1.0.6, Culture=neutral, PublicKeyToken=0291d06f112bdfad", Content = global::FolderTreeSync.ClientResources.CookComputing_XmlRpcV245 });
						}
						break;
					}
				case 5: //AWS
					{
						if (runtime.StartsWith("v2"))
						{
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.CloudWatch.dll", AssemblyName = "AWSSDK.CloudWatch, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_CloudWatch35 });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.EC2.dll", AssemblyName = "AWSSDK.EC2, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_EC235 });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.SecurityToken.dll", AssemblyName = "AWSSDK.SecurityToken, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_SecurityToken35 });
						}
						else
						{
							if (!runtime.StartsWith("v4"))
								throw new ExtensionNotInstalledException(string.Format("Error while installing extension. Failed to find AWS files for runtime {0}", runtime));

							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.CloudWatch.dll", AssemblyName = "AWSSDK.CloudWatch, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_CloudWatch });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.EC2.dll", AssemblyName = "AWSSDK.EC2, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_EC2 });
							extensionAssemblies.Add(new ExtensionAssemblyData { FileName = "AWSSDK.SecurityToken.dll", AssemblyName = "AWSSDK.SecurityToken, Version=3.3.0.0, Culture=neutral, PublicKeyToken=885c28607f98e604", Content = global::FolderTreeSync.ClientResources.AWSSDK_SecurityToken });
						}
						break;
					}
				case 6: //NetScaler
					{
						// This type only checks the runtime and returns an empty collection.
						if (!runtime.StartsWith("v2") && !runtime.StartsWith("v4"))
							throw new ExtensionNotInstalledException(string.Format("Error while installing extension. Failed to find NetScaler files for runtime {0}", runtime));
						break;
					}
				// These types need no extra assemblies, so an empty collection is sent; any type
				// not listed throws below.
				case 4:
				case 10:
					break;
				default:
					throw new ExtensionNotInstalledException($"Hypervisor type is not supported as extension.");
			}
			return extensionAssemblies;
		}

		/// <summary>
		/// Best effort: every exception is swallowed, so a caller cannot tell whether the id was
		/// read, matched or saved.
		/// </summary>
		public void TryEnforceSecureOrganization(string dnsName, string domainDnsName)
		{
			try
			{
				IsxCredential credentials = (new paUserContext { TargetMachineDnsName = dnsName, TargetDomainDnsName = domainDnsName }).GetImpersonationCredential();
				OrganizationId orgId = OrganizationId.ReadOrganizationId(dnsName, domainDnsName, credentials);
				// The id is rewritten as secured only when the remote machine already belongs to
				// the current user's organization; other ids are left untouched.
				if (orgId.Id == paUserInfo.Current.OrgId)
				{
					orgId.IsSecured = true;
					OrganizationId.SaveRemoteOrganizationId(orgId, dnsName, domainDnsName, credentials);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads RestrictionValidator from the channel factory on each call instead of the field
		/// cached in the constructor.
		/// </summary>
		public bool EnforceDeployment(cuComputerTreeItem config)
		{
			return this.channelFactory.RestrictionValidator.EnforceDeployment(config);
		}
	}
}
