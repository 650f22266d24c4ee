/*
 * Installs, tests, starts, stops, upgrades and connects to a remote monitor service on one target
 * machine. It drives the process-control object in m_ProcessControl, runs under a stored user
 * context, and reports progress through a BelmeZoSetupItem state object and the State and error
 * fields of the WCF client manager. Worker-thread entry points take an untyped state, run a chain
 * of steps, and then raise AfterInstallation or AfterTestPreRequisites. The prerequisite chain
 * runs service existence, ping, RPC, WMI, OS compatibility and .NET checks in that order, and any
 * check can end it by returning false. Setup installs or reuses the service, pushes the
 * certificate and byte key, starts the service, checks the license and opens the WCF proxy with
 * retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.LicenseManager;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using CalnoRix.Services;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;
namespace paConsole.UI.ElvaVelMonitor
{
	/// <summary>
	/// One instance serves one target. The step methods read and overwrite shared fields such as
	/// m_FQDN, m_RemoteError and m_ProcessControl, so two operations on one instance can disturb
	/// each other unless they go through the EnterUserContext guard.
	/// </summary>
	public class BelmeZoInstaller
	{
		/// <summary>
		/// Pairs a monitor status with a test delegate. RunTestsByTestType uses these pairs to
		/// start at the step that matches a status and then run every later step in list order.
		/// </summary>
		private class ServiceCondition
		{
			private Func<BelmeZoSetupItem, bool> actionValue;
			public eMonitorStatus Status { get; set; }
			public Func<BelmeZoSetupItem, bool> Action
			{
				get
				{
					return actionValue;
				}
				set
				{
					actionValue = value;
				}
			}
			public ServiceCondition(eMonitorStatus status, Func<BelmeZoSetupItem, bool> action)
			{
				Status = status;
				Action = action;
			}
		}

		public const string AfterInstallArgument = "AfterInstall";

		/// <summary>
		/// Limits the OpenProxy attempts in the state-based EstablishWcfConnectionToMonitor. The
		/// out-parameter overload uses its own literal limit of 20.
		/// </summary>
		public const int ESTABLISH_WCF_CONNECTION_TRIES = 20;

		/// <summary>
		/// IsOSValidationEnabled reads this key from HKLM of the machine running this code, not
		/// from the target machine.
		/// </summary>
		private const string REMOTE_TEST_REGISTRY_KEY = "SOFTWARE\\CalnoRix\\ZalriVio\\Console";

		private const string IGNORE_MONITOR_OS_VALIDATION = "IgnoreMonitorOSValidation";

		private const int REG_BINARY = 0;

		private BelmeZoManager m_MonitorManager;

		private BelmeZoProcessControl m_ProcessControl;

		/// <summary>
		/// Every test method replaces this with a fresh tester and sets its 5-second timeout again
		/// before use, so no tester state carries over between checks.
		/// </summary>
		private paPreRequisitesTester m_PreRequisitesTester;

		/// <summary>
		/// Receives the out-parameter error text from each tester call and is also set by the catch
		/// blocks. The class never clears it, and ServiceExistanceTest appends whatever it holds
		/// when its own check fails.
		/// </summary>
		private string m_RemoteError;

		private WcfDorveTiaClientManager m_Client;

		/// <summary>
		/// Null when the service lookup in the constructor fails. DeployAdvancedAuthenticationMode
		/// then returns without distributing a certificate.
		/// </summary>
		private readonly IAdvancedAuthenticationController _authenticationController;

		/// <summary>
		/// Holds the full recursive exception text from the last failed RunSetupAsync or
		/// RunUpdateTenantSettingsAsync call. The same text is copied into the state's Description.
		/// </summary>
		private string m_DeploymentError = string.Empty;

		/// <summary>
		/// First set by Initialize, and the process control and tester are built from that value.
		/// The Run*Async methods later overwrite it from the state, and the testers created after
		/// that point use the new value.
		/// </summary>
		private string m_FQDN = string.Empty;

		private paConsoleEngine m_aP;

		/// <summary>
		/// Together with pOpInProgress this lets only one EnterUserContext/LeaveUserContext
		/// operation run at a time. Methods that call m_ProcessControl.EnterUserContext directly
		/// bypass this guard.
		/// </summary>
		private object operationLock = new object();

		private bool pOpInProgress;

		private EventHandler onTestPreRequisites;

		private EventHandler onInstallationEvent;

		private static readonly log4net.ILog m_ActionLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Used as the 5-second timeout for the license lookup in
		/// IsLicenseValidForMonitorDeployment.
		/// </summary>
		private static readonly TimeSpan existentHealthReadyWaitTime = TimeSpan.FromSeconds(5.0);

		public paUserContext UserContext { get; }

		/// <summary>
		/// Reset to false by Initialize. TestPreRequisitesAsync and TestPreRequisitesCompletion set
		/// it; when TestPreRequisites throws, it keeps its previous value.
		/// </summary>
		public bool TestPreRequisitesPassed { get; set; }

		/// <summary>
		/// Subscribing without a lock: the loop reads the current delegate and builds the combined
		/// list. CompareExchange stores that list only if the field still holds the delegate that
		/// was read; if another thread changed it meanwhile, the loop retries with the new value,
		/// so no concurrent subscription is lost.
		/// </summary>
		public event EventHandler AfterTestPreRequisites
		{
			add
			{
				EventHandler current = onTestPreRequisites;
				EventHandler original;
				do
				{
					original = current;
					EventHandler updated = (EventHandler)Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref onTestPreRequisites, updated, original);
				}
				while (current != original);
			}
			// Same compare-exchange retry as add, using Delegate.Remove. Removing a handler that
			// was never added leaves the list unchanged.
			remove
			{
				EventHandler current = onTestPreRequisites;
				EventHandler original;
				do
				{
					original = current;
					EventHandler updated = (EventHandler)Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref onTestPreRequisites, updated, original);
				}
				while (current != original);
			}
		}

		/// <summary>
		/// Handlers run synchronously on the calling thread, which for the async entry points is
		/// the worker thread.
		/// </summary>
		private void NotifyOnTestPreRequisites()
		{
			if (this.onTestPreRequisites != null)
			{
				this.onTestPreRequisites(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Uses the same lock-free compare-exchange subscription pattern as AfterTestPreRequisites,
		/// but on the installation handler field.
		/// </summary>
		public event EventHandler AfterInstallation
		{
			add
			{
				EventHandler current = onInstallationEvent;
				EventHandler original;
				do
				{
					original = current;
					EventHandler updated = (EventHandler)Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref onInstallationEvent, updated, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler current = onInstallationEvent;
				EventHandler original;
				do
				{
					original = current;
					EventHandler updated = (EventHandler)Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref onInstallationEvent, updated, original);
				}
				while (current != original);
			}
		}

		private void NotifyOnInstallation()
		{
			if (onInstallationEvent != null)
			{
				onInstallationEvent(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The user context comes from the credential associated with the client's domain and
		/// targets the client's server FQDN. Initialize runs before m_Client, m_MonitorManager and
		/// m_aP are assigned, so overrides of Initialize or CreateProcessControlInstance must not
		/// rely on those fields.
		/// </summary>
		public BelmeZoInstaller(BelmeZoSetupItem oComputerItem, WcfDorveTiaClientManager client, BelmeZoManager monitorManager)
		{
			var credential = paUserContext.GetAsociatedCredential(client.DomainFQDN);
			UserContext = new paUserContext(credential);
			UserContext.TargetDomainDnsName = client.DomainFQDN;
			UserContext.TargetMachineDnsName = client.ServerFQDN;
			// Must run after UserContext is set, because both the process control and the
			// prerequisites tester are built from it.
			Initialize(client.ServerFQDN);
			m_Client = client;
			m_MonitorManager = monitorManager;
			m_aP = m_MonitorManager.AP;
			_authenticationController = GetInstalledAdvancedAuthenticationController();
		}

		public BelmeZoInstaller(WcfDorveTiaClientManager client, BelmeZoManager monitorManager)
			: this(null, client, monitorManager)
		{
		}

		/// <summary>
		/// Disposes any existing process control before creating a new one, so calling Initialize
		/// again replaces the instance rather than leaving the old one open.
		/// </summary>
		private void EnsureProcessControlInitialized()
		{
			if (m_ProcessControl != null)
			{
				m_ProcessControl.Dispose();
			}
			m_ProcessControl = CreateProcessControlInstance();
		}

		/// <summary>
		/// Overridable factory. It reads m_FQDN and UserContext, so Initialize assigns m_FQDN
		/// before calling it.
		/// </summary>
		protected virtual BelmeZoProcessControl CreateProcessControlInstance()
		{
			return BelmeZoProcessControl.CreateMonitorControl(m_FQDN, UserContext);
		}

		/// <summary>
		/// Resets the pass flag, records the target, rebuilds the process control and creates a
		/// tester with a 5-second timeout.
		/// </summary>
		protected virtual void Initialize(string serverFQDN)
		{
			TestPreRequisitesPassed = false;
			m_FQDN = serverFQDN;
			EnsureProcessControlInitialized();
			m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
			m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
		}

		/// <summary>
		/// Returns null instead of throwing when the service lookup fails, and logs the exception
		/// at debug level.
		/// </summary>
		private IAdvancedAuthenticationController GetInstalledAdvancedAuthenticationController()
		{
			try
			{
				return ServiceDirector.GetService<IAdvancedAuthenticationController>();
			}
			catch (Exception ex)
			{
				m_ActionLog.Debug($"ServiceDirector.GetService<IAdvancedAuthenticationController>  failed! : {ex}");
			}
			return null;
		}

		/// <summary>
		/// Returns true when the state is null or not aborted. On abort it first uninstalls the
		/// service, passing false, the same argument UninstallMonitor passes as deleteProfile, and
		/// then throws a plain Exception so the caller's catch block records the failure. If the
		/// uninstall itself throws, that exception propagates in place of the abort exception.
		/// </summary>
		private bool CheckIfUserAbortedOperation(BelmeZoSetupItem oState)
		{
			if (oState != null && oState.IsAborted)
			{
				try
				{
					m_ProcessControl.UninstallService(false);
				}
				catch (Exception)
				{
					throw;
				}
				throw new Exception("Operation is aborted");
			}
			return true;
		}

		/// <summary>
		/// Runs on a worker thread with a BelmeZoSetupItem as its state. A wrong or
		/// aborted state returns without raising AfterInstallation; in every other case the finally
		/// block raises it.
		/// </summary>
		public void RunSetupAsync(object state)
		{
			if (!(state is BelmeZoSetupItem oState) || oState.IsAborted)
			{
				m_ActionLog.Debug("RunSetupAsync - oState unavailable");
				return;
			}
			// The process control keeps the target it was built with in Initialize; only m_FQDN
			// and later testers pick up this value.
			m_FQDN = oState.FQDN;
			oState.Description = "";
			try
			{
				// Enters the process-control context directly, without the pOpInProgress guard
				// used by EnterUserContext.
				m_ProcessControl.EnterUserContext();
				CheckIfUserAbortedOperation(oState);
				// When setup returns false, a CredentialsFailure set by Install is kept, and any
				// other result is overwritten with Failed. When setup returns true, Description
				// becomes "Success" even if setup wrote a license message there.
				if (SetupMonitorService(oState))
				{
					oState.Success = eTestState.Success;
					oState.Description = "Success";
				}
				else if (oState.Success != eTestState.CredentialsFailure)
				{
					m_ActionLog.Debug($"RunSetupAsync - state is not successful for client id = {oState.ClientId}: {oState.Success}");
					oState.Success = eTestState.Failed;
				}
				m_ActionLog.Debug($"RunSetupAsync - install status for client id = {oState.ClientId} is success = {oState.Success}");
			}
			catch (Exception ex)
			{
				// Any exception, including the one thrown on abort, marks the state Failed and
				// copies the recursive exception text into Description.
				oState.Success = eTestState.Failed;
				m_DeploymentError = sxDebug.GetRecursiveException(ex);
				oState.Description = m_DeploymentError;
				m_ActionLog.Error($"RunSetupAsync - install error, client id = {oState.ClientId}, error = {ex}");
			}
			finally
			{
				// Runs on success, failure and exception, so AfterInstallation is raised exactly
				// once per call that passed the initial state check.
				m_ProcessControl.ExitUserContext();
				NotifyOnInstallation();
			}
		}

		/// <summary>
		/// Same shape as RunSetupAsync, but it runs the tenant-settings update. There is no
		/// CredentialsFailure case and no logging on failure.
		/// </summary>
		public void RunUpdateTenantSettingsAsync(object state)
		{
			if (!(state is BelmeZoSetupItem oState) || oState.IsAborted)
			{
				return;
			}
			m_FQDN = oState.FQDN;
			oState.Description = "";
			try
			{
				m_ProcessControl.EnterUserContext();
				CheckIfUserAbortedOperation(oState);
				if (PerformUpdate(oState))
				{
					oState.Success = eTestState.Success;
					oState.Description = "Success";
				}
				else
				{
					oState.Success = eTestState.Failed;
				}
			}
			catch (Exception ex)
			{
				oState.Success = eTestState.Failed;
				m_DeploymentError = sxDebug.GetRecursiveException(ex);
				oState.Description = m_DeploymentError;
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
				NotifyOnInstallation();
			}
		}

		/// <summary>
		/// Truncates toward zero. For example, 3 passed gives 3 / 7 * 100 = 42.857, returned as 42,
		/// and 7 passed gives 100.
		/// </summary>
		private int GetEffectiveProgressPercentage(int testsPassed)
		{
			return (int)((double)testsPassed / 7.0 * 100.0);
		}

		/// <summary>
		/// Raises AfterTestPreRequisites whether the chain passed, failed or threw, but not when
		/// the state is missing or aborted.
		/// </summary>
		public void TestPreRequisitesAsync(object state)
		{
			if (!(state is BelmeZoSetupItem oState) || oState.IsAborted)
			{
				return;
			}
			try
			{
				TestPreRequisitesPassed = TestPreRequisites(oState);
			}
			catch (Exception ex)
			{
				oState.Success = eTestState.Failed;
				oState.Description = sxDebug.GetRecursiveException(ex);
			}
			NotifyOnTestPreRequisites();
		}

		/// <summary>
		/// Throws InvalidOperationException while another guarded operation is running. The flag is
		/// set only after the process-control context was entered, so a failed entry leaves it
		/// false.
		/// </summary>
		public void EnterUserContext()
		{
			lock (operationLock)
			{
				if (pOpInProgress)
				{
					throw new InvalidOperationException("There is already an operation in progress.");
				}
				m_ProcessControl.EnterUserContext();
				pOpInProgress = true;
			}
		}

		/// <summary>
		/// Clears the flag even when no matching EnterUserContext succeeded. If ExitUserContext
		/// throws, the flag stays set.
		/// </summary>
		public void LeaveUserContext()
		{
			lock (operationLock)
			{
				m_ProcessControl.ExitUserContext();
				pOpInProgress = false;
			}
		}

		/// <summary>
		/// Runs the step whose status equals testType, then every later step in list order. For
		/// example, TestingWMI runs WMITest, OSCompatTest and FrameworkTest. A step returning false
		/// breaks the loop. Only when the index reaches the list count (6) is the completion
		/// raised. A status not in the list returns without running anything.
		/// </summary>
		internal void RunTestsByTestType(eMonitorStatus testType, BelmeZoSetupItem oState)
		{
			List<ServiceCondition> list = (from srv in new ServiceCondition[6]
				{
					new ServiceCondition(eMonitorStatus.None, ServiceExistanceTest),
					new ServiceCondition(eMonitorStatus.Pinging, PingTest),
					new ServiceCondition(eMonitorStatus.TestingRPC, RPCTest),
					new ServiceCondition(eMonitorStatus.TestingWMI, WMITest),
					new ServiceCondition(eMonitorStatus.TestingOSCompatability, OSCompatTest),
					new ServiceCondition(eMonitorStatus.TestingFramework, FrameworkTest)
				}
				select srv).ToList();
			// Applied before the lookup, so the ping skip is recorded even for a status that
			// matches no step.
			if (!oState.CheckPing)
			{
				oState.Ping = eTestState.Skip;
			}
			ServiceCondition serviceCondition = list.FirstOrDefault((ServiceCondition _ac) => _ac.Status == testType);
			if (serviceCondition == null)
			{
				return;
			}
			try
			{
				// EnterUserContext is inside the try, so the finally block's LeaveUserContext also
				// runs when entry throws.
				EnterUserContext();
				int i;
				for (i = list.IndexOf(serviceCondition); i < list.Count; i++)
				{
					serviceCondition = list[i];
					// Updated before each step so the client's State names the check currently
					// running.
					m_Client.State = serviceCondition.Status;
					if (!serviceCondition.Action(oState))
					{
						break;
					}
				}
				if (i == list.Count)
				{
					TestPreRequisitesCompletion(oState);
				}
			}
			catch (OrganizationValidationException)
			{
				oState.Description = "Organization mismatch.";
			}
			finally
			{
				LeaveUserContext();
			}
		}

		/// <summary>
		/// Sets the pass flag, raises AfterTestPreRequisites and marks the description "Done".
		/// RunTestsByTestType calls it only after every remaining step passed.
		/// </summary>
		private void TestPreRequisitesCompletion(BelmeZoSetupItem oState)
		{
			TestPreRequisitesPassed = true;
			NotifyOnTestPreRequisites();
			oState.Description = "Done";
		}

		/// <summary>
		/// Runs the full chain and returns true only if every check passes. ServiceExistanceTest
		/// runs outside the user-context guard, and only an organization mismatch stops the chain
		/// at that point; the skips it may set decide which later checks contact the target.
		/// </summary>
		internal bool TestPreRequisites(BelmeZoSetupItem oState)
		{
			try
			{
				ServiceExistanceTest(oState);
			}
			catch (OrganizationValidationException ex)
			{
				oState.Success = eTestState.Failed;
				oState.Description = ex.Message;
				return false;
			}
			try
			{
				EnterUserContext();
				m_Client.State = eMonitorStatus.Pinging;
				// Ping may already be Skip from ServiceExistanceTest; this also skips it when the
				// state does not ask for a ping.
				if (!oState.CheckPing)
				{
					oState.Ping = eTestState.Skip;
				}
				if (!PingTest(oState))
				{
					return false;
				}
				m_Client.State = eMonitorStatus.TestingRPC;
				if (!RPCTest(oState))
				{
					return false;
				}
				m_Client.State = eMonitorStatus.TestingWMI;
				if (!WMITest(oState))
				{
					return false;
				}
				m_Client.State = eMonitorStatus.TestingOSCompatability;
				if (!OSCompatTest(oState))
				{
					return false;
				}
				m_Client.State = eMonitorStatus.TestingFramework;
				if (!FrameworkTest(oState))
				{
					return false;
				}
				oState.Description = "Done";
				return true;
			}
			finally
			{
				LeaveUserContext();
			}
		}

		/// <summary>
		/// A DotNet state of Skip, as set by ServiceExistanceTest, returns true without contacting
		/// the target. On failure it records the OS version. If the tester gave no error text, it
		/// sets an install hint; otherwise it appends the error on a new line after the validating
		/// text.
		/// </summary>
		public bool FrameworkTest(BelmeZoSetupItem oState)
		{
			try
			{
				if (oState.IsAborted)
				{
					return false;
				}
				oState.Description = "Validating .Net Framework 4.8";
				if (oState.DotNet != eTestState.Skip)
				{
					m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
					m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
					if (!m_PreRequisitesTester.TestDotNet48(out m_RemoteError))
					{
						oState.DotNet = oState.Success = eTestState.Failed;
						// GetOSVersion returns 1.0 when the WMI lookup throws, so a failed lookup
						// does not hide the .NET failure.
						oState.OSVersion = GetOSVersion();
						if (string.IsNullOrEmpty(m_RemoteError))
						{
							oState.Description = "Install .NET FW 4.8 on the target machine.";
							return false;
						}

						oState.Description = oState.Description + "\r\n" + m_RemoteError;
						return false;
					}
					oState.DotNet = eTestState.Success;
				}

				return true;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred while testing .NET Framework.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred while testing .NET Framework.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
				oState.DotNet = oState.Success = eTestState.Failed;
				oState.Description = oState.Description + ": " + m_RemoteError;
				return false;
			}
		}

		/// <summary>
		/// Skipped, and returns true, when WMI is already Skip. Otherwise it tests the target
		/// through a fresh tester and records Success or Failed in both WMI and Success.
		/// </summary>
		public bool WMITest(BelmeZoSetupItem oState)
		{
			try
			{
				if (oState.IsAborted)
				{
					return false;
				}
				oState.Description = "Validating WMI availability";
				if (oState.WMI != eTestState.Skip)
				{
					m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
					m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
					if (!m_PreRequisitesTester.TestWMI(out m_RemoteError))
					{
						oState.WMI = oState.Success = eTestState.Failed;
						oState.Description = oState.Description + "Error from WMI: " + m_RemoteError;
						return false;
					}
					oState.WMI = eTestState.Success;
				}

				return true;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred while testing WMI.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred while testing WMI.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
				oState.WMI = oState.Success = eTestState.Failed;
				oState.Description = oState.Description + ": " + m_RemoteError;
				return false;
			}
		}

		/// <summary>
		/// Returns true without setting OSCompatability when WMI was skipped or when the local
		/// registry turns OS validation off. On failure the tester's error text replaces the
		/// description instead of being appended to it.
		/// </summary>
		public bool OSCompatTest(BelmeZoSetupItem oState)
		{
			try
			{
				if (oState.IsAborted)
				{
					return false;
				}

				if (oState.WMI == eTestState.Skip)
				{
					return true;
				}

				if (!IsOSValidationEnabled())
				{
					return true;
				}

				oState.Description = "Validating OS compatability";
				m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
				m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
				if (!m_PreRequisitesTester.TestOSCompatability(out m_RemoteError))
				{
					oState.OSCompatability = oState.Success = eTestState.Failed;
					oState.Description = m_RemoteError;
					return false;
				}
				oState.OSCompatability = eTestState.Success;
				return true;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred while testing OS compatability.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred while testing OS compatability.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
				oState.OSCompatability = oState.Success = eTestState.Failed;
				oState.Description = oState.Description + ": " + m_RemoteError;
				return false;
			}
		}

		/// <summary>
		/// The description is set only when the RPC test actually runs, so a skipped RPC leaves the
		/// previous step's text in place.
		/// </summary>
		public bool RPCTest(BelmeZoSetupItem oState)
		{
			try
			{
				if (oState.IsAborted)
				{
					return false;
				}
				if (oState.RPC != eTestState.Skip)
				{
					m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
					m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
					oState.Description = "Validating RPC availability";
					if (!m_PreRequisitesTester.TestRPC(out m_RemoteError))
					{
						oState.RPC = oState.Success = eTestState.Failed;
						oState.Description = oState.Description + ": " + m_RemoteError;
						return false;
					}
					oState.RPC = eTestState.Success;
				}

				return true;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred while testing RPC.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred while testing RPC.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
				oState.RPC = oState.Success = eTestState.Failed;
				oState.Description = oState.Description + ": " + m_RemoteError;
				return false;
			}
		}

		/// <summary>
		/// Ping is Skip when CheckPing is false or when ServiceExistanceTest skipped it; in both
		/// cases this returns true without contacting the target.
		/// </summary>
		public bool PingTest(BelmeZoSetupItem oState)
		{
			try
			{
				if (oState.IsAborted)
				{
					return false;
				}
				if (oState.Ping != eTestState.Skip)
				{
					m_PreRequisitesTester = new paPreRequisitesTester(m_FQDN, UserContext);
					m_PreRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
					oState.Description = "Ping test";
					if (!m_PreRequisitesTester.TestPing(out m_RemoteError))
					{
						oState.Ping = oState.Success = eTestState.Failed;
						oState.Description = oState.Description + ": " + m_RemoteError;
						return false;
					}
					oState.Ping = eTestState.Success;
				}

				return true;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred during Ping Test.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred during Ping Test.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
				oState.Ping = oState.Success = eTestState.Failed;
				oState.Description = oState.Description + ": " + m_RemoteError;
				return false;
			}
		}

		/// <summary>
		/// If the service is missing, it succeeds and skips nothing. If the service exists but the
		/// WCF connection fails, only Ping is skipped. If the connection works and the organization
		/// matches, an older monitor version skips Ping and DotNet, and a current version also
		/// skips RPC, WMI and OSCompatability. An organization mismatch throws.
		/// </summary>
		public bool ServiceExistanceTest(BelmeZoSetupItem oState)
		{
			try
			{
				CheckIfUserAbortedOperation(oState);
				if (InitWMIServiceAndReturnIfServiceExist())
				{
					// validatingConnection false means the 20 attempts run without pauses between
					// them. A state already marked ready returns true without opening a proxy.
					if (!EstablishWcfConnectionToMonitor(oState, validatingConnection: false))
					{
						oState.Ping = eTestState.Skip;
					}
					else
					{
						string failedDescription = string.Empty;
						CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginInfoResponse loginInfoResponse = null;

						if (!ValidateOrganization(out failedDescription, out loginInfoResponse))
						{
							throw new OrganizationValidationException(failedDescription);
						}
						if (IsInOldVersion(out failedDescription))
						{
							m_Client.MismatchVersion = true;
							oState.Ping = eTestState.Skip;
							oState.DotNet = eTestState.Skip;
						}
						else
						{
							oState.Ping = eTestState.Skip;
							oState.DotNet = eTestState.Skip;
							oState.RPC = eTestState.Skip;
							oState.WMI = eTestState.Skip;
							oState.OSCompatability = eTestState.Skip;
						}
					}
				}
				oState.ServiceExistance = eTestState.Success;
				return true;
			}
			catch (OrganizationValidationException)
			{
				// Rethrown so the general catch below does not swallow it; TestPreRequisites and
				// RunTestsByTestType turn it into a description.
				throw;
			}
			catch (Exception ex)
			{
				m_RemoteError = "Error occurred during Service Existence Test Test.\r\n" + sxDebug.GetRecursiveException(ex);
				sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred during Service Existence Test.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
			}
			// Reached only from the general catch. ServiceExistance is marked Failed and any
			// stored remote error text is appended to the description.
			oState.ServiceExistance = eTestState.Failed;
			if (!string.IsNullOrEmpty(m_RemoteError))
			{
				oState.Description = oState.Description + ": " + m_RemoteError;
			}
			return false;
		}

		/// <summary>
		/// A missing key or value means validation is on. The value defaults to 0, so
		/// Convert.ToBoolean(0) is false and validation stays enabled. A DWORD of 1 gives true and
		/// disables validation. A string such as "True" is parsed, while one such as "1" throws
		/// FormatException, which is logged, and validation stays enabled.
		/// </summary>
		private bool IsOSValidationEnabled()
		{
			// Default to enabled when we cannot definitively read the setting.
			var isValidationEnabled = true;

			try
			{
				using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REMOTE_TEST_REGISTRY_KEY))
				{
					if (key != null)
					{
						var ignoreValidation = key.GetValue(IGNORE_MONITOR_OS_VALIDATION, 0);
						if (ignoreValidation != null)
						{
							isValidationEnabled = !Convert.ToBoolean(ignoreValidation);
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_ActionLog.Error("Error loading SOFTWARE\\CalnoRix\\ZalriVio\\Console\\IgnoreMonitorOSValidation  key from registry", ex);
			}

			return isValidationEnabled;
		}

		/// <summary>
		/// Uses the operation guard, so it throws InvalidOperationException while another guarded
		/// operation is running.
		/// </summary>
		public bool IsServiceStarted()
		{
			try
			{
				EnterUserContext();
				return m_ProcessControl.IsServiceStarted();
			}
			finally
			{
				LeaveUserContext();
			}
		}

		/// <summary>
		/// Guarded the same way as IsServiceStarted. The private overload below does not enter the
		/// context, so its callers must already be inside one.
		/// </summary>
		public bool IsServiceExist()
		{
			try
			{
				EnterUserContext();
				return m_ProcessControl.InitWMIServiceAndReturnIfServiceExist();
			}
			finally
			{
				LeaveUserContext();
			}
		}

		private bool InitWMIServiceAndReturnIfServiceExist()
		{
			return m_ProcessControl.InitWMIServiceAndReturnIfServiceExist();
		}

		/// <summary>
		/// Falls back to version 1.0 when the WMI query throws, so callers always get a value.
		/// </summary>
		private Version GetOSVersion()
		{
			try
			{
				return m_ProcessControl.GetOSVersionUsingWMI(out var _);
			}
			catch (Exception)
			{
				return new Version(1, 0);
			}
		}

		// Returns true on success, false on failure
		private bool Install(BelmeZoSetupItem oState)
		{
			// A state already marked ready skips installation and counts as success, and any error
			// from the port check is ignored.
			if (oState.bReady)
			{
				m_ActionLog.Debug($"Install - ready = {oState.bReady} ,start for client id = {oState.ClientId}");
				oState.Success = eTestState.Success;
				oState.Description = "ZalriVio Monitor Service is ready to use.";
				try
				{
					m_ProcessControl.VarifyListeningPort(oState.Port);
				}
				catch (Exception)
				{
				}

				return true;
			}

			try
			{
				CheckIfUserAbortedOperation(oState);
				oState.Description = "Preparing to install ZalriVio Monitor Service";
				m_ProcessControl.VerifyOrgId(oState.OrgId.ToString());
				// When a service already runs on another port and can be reused, installation is
				// skipped and the state's Port is changed to the running port.
				if (HandleServiceRunningOnDifferentPort(oState))
				{
					oState.Success = eTestState.Success;
					return true;
				}
				m_ProcessControl.VarifyListeningPort(oState.Port);
				// Copies the organization's GC server mode into the state before Install, which
				// the process control receives with the state.
				oState.GcServerMode = m_aP.OrganizationSettingsComponent?.OrganizationSettings?.GcServerMode;
				m_ProcessControl.Install(oState);
				oState.Success = eTestState.Success;
				// The registry marker is written only for a private-cloud session, and it goes to
				// the local machine's registry.
				if (m_aP.CurrentSession.Provider is PrivateCloudSessionProvider)
				{
					AddMonitorPropetyToRegistry();
				}
				// Any exception from here, after Success was set, reaches the catch and turns the
				// result into Failed.
				SendInstallOrUpdateMonitorRequest();
			}
			catch (Exception ex)
			{
				// Only the inner exception's message is matched for the account-rights text. A
				// match yields CredentialsFailure, which RunSetupAsync keeps instead of
				// overwriting with Failed.
				if (ex.InnerException != null && ex.InnerException.Message.Contains("Your user account does not have the required rights"))
				{
					oState.Success = eTestState.CredentialsFailure;
				}
				else
				{
					oState.Success = eTestState.Failed;
				}
				oState.Description = "Failed to install ZalriVio Monitor.\r\n" + sxDebug.GetRecursiveException(ex);
				m_ActionLog.Error($"Install error - {ex}");
				return false;
			}
			m_ActionLog.Info($"Install - succeeded for client id = {oState.ClientId}");
			return true;
		}

		/// <summary>
		/// Writes MC = 0 under the console key on the local machine only when that value is absent.
		/// A missing key or a write error ends in the catch, which only logs.
		/// </summary>
		private void AddMonitorPropetyToRegistry()
		{
			try
			{
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Console", writable: true);
				if (registryKey?.GetValue("MC") == null)
				{
					registryKey.SetValue("MC", 0);
				}
			}
			catch (Exception ex)
			{
				m_ActionLog.Error(ex);
			}
		}

		/// <summary>
		/// Any exception, including an abort, marks the state Failed and returns false; only
		/// success returns true.
		/// </summary>
		private bool PerformUpdateTenantSettings(BelmeZoSetupItem oState)
		{
			try
			{
				CheckIfUserAbortedOperation(oState);
				oState.Description = "Updating ZalriVio Monitor Service Tenant Setting Values";
				m_ProcessControl.UpdateTenantSettingValues(oState);
				oState.Success = eTestState.Success;
			}
			catch (Exception ex)
			{
				oState.Success = eTestState.Failed;
				oState.Description = "Failed to install ZalriVio Monitor.\r\n" + sxDebug.GetRecursiveException(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Does nothing unless the session is online. A public-cloud session sends through its
		/// login engine with the app version attached, a private-cloud session sends through its
		/// provider, and any other provider type sends nothing. Exceptions propagate to the caller.
		/// </summary>
		private void SendInstallOrUpdateMonitorRequest()
		{
			var session = m_aP.CurrentSession.Provider;
			if (session.CurrentSession.LoginMode != OnlineStatus.Online)
			{
				return;
			}

			var installOrUpdateMonitorRequest = new InstallOrUpdateMonitorRequest();
			ZalriVioSession.SetOrganizationAndUser(installOrUpdateMonitorRequest);

			if (session is PublicCloudSessionProvider pcSessionProvider)
			{
				installOrUpdateMonitorRequest.AppVersion = pcSessionProvider.LoginEngine.AppVersion;
				pcSessionProvider.LoginEngine.PerformOperationSync(
					proxyService => proxyService.InstallOrUpdateMonitor(installOrUpdateMonitorRequest),
					global::ZalriVio.WCFConnector.Engines.OperationType.InstallOrUpdateMonitor);
				return;
			}

			if (session is PrivateCloudSessionProvider prSessionProvider)
			{
				prSessionProvider.PerformOperationSync(umPrivateCloudClient => umPrivateCloudClient.InstallOrUpdateMonitor(installOrUpdateMonitorRequest));
			}
		}

		/// <summary>
		/// Returns true only when a service is found on a different port, the install mark and
		/// service both exist, the service starts and the WCF connection opens. For example, a
		/// desired port of 5000 and a running port of 6000 leave Port and RunningPort at 6000 and
		/// PortReplaced true. A running port of -1 means it could not be determined.
		/// </summary>
		private bool HandleServiceRunningOnDifferentPort(BelmeZoSetupItem oState)
		{
			if (!m_ProcessControl.VarifyDifferentPort(oState.Port, out int runningPort))
			{
				return false;
			}
			if (runningPort == -1)
			{
				m_Client.ErrorDescription += "\r\nCould not verify running port.";
				return false;
			}
			if (GetMonitorInstallMark() && InitWMIServiceAndReturnIfServiceExist())
			{
				if (m_ProcessControl.IsRunning())
				{
					m_Client.ErrorDescription += "\r\nService is running with different port.";
				}
				m_Client.State = eMonitorStatus.StartingMonitor;
				bool result = StartMonitorService(oState);
				if (result)
				{
					// The client is pointed at the running port before the connection attempt, so
					// it stays pointed there even if the connection fails.
					m_Client.ReplacePort(runningPort);
					m_Client.State = eMonitorStatus.Connecting;
					result &= EstablishWcfConnectionToMonitor(oState, validatingConnection: false);
					if (result)
					{
						m_Client.ErrorDescription += $"\r\nPort replaced. Running with port: {runningPort} , Desirable port: {oState.Port} ";
						oState.Port = runningPort;
						m_Client.RunningPort = runningPort;
						m_Client.PortReplaced = true;
					}
					// PendingSetup is set whether the connection succeeded or not; the return
					// value carries the result.
					m_Client.State = eMonitorStatus.PendingSetup;
					return result;
				}
			}
			return false;
		}

		/// <summary>
		/// An abort check or start failure marks the state Failed with the recursive exception text
		/// and returns false.
		/// </summary>
		private bool StartMonitorService(BelmeZoSetupItem oState)
		{
			try
			{
				CheckIfUserAbortedOperation(oState);
				oState.Description = "Starting ZalriVio Monitor Service.";
				m_ProcessControl.Start();
			}
			catch (Exception ex)
			{
				m_ActionLog.Error($"Failed to start ZalriVio Monitor Service for client id = {oState.ClientId}", ex);
				oState.Success = eTestState.Failed;
				oState.Description = "Failed to start ZalriVio Monitor Service. " + sxDebug.GetRecursiveException(ex);
				return false;
			}
			m_ActionLog.Info($"Started ZalriVio Monitor Service successfully for client id = {oState.ClientId}");
			return true;
		}

		/// <summary>
		/// Tries OpenProxy until it succeeds, which sets bReady, or until the tries run out. Each
		/// failure decrements the counter and marks the state Failed, and pauses 1 second only when
		/// validatingConnection is true. A later success does not reset Success, so callers set it.
		/// </summary>
		private bool EstablishWcfConnectionToMonitor(BelmeZoSetupItem oState, bool validatingConnection)
		{
			int remainingTries = ESTABLISH_WCF_CONNECTION_TRIES;
			string failedDescription = string.Empty;
			while (!oState.bReady && remainingTries > 0)
			{
				m_ActionLog.Debug($"Establishing WCF connection, rest tries: {remainingTries}");
				try
				{
					CheckIfUserAbortedOperation(oState);
					// Writes the description only on the first attempt, so later retries keep the
					// same message.
					if (remainingTries == ESTABLISH_WCF_CONNECTION_TRIES)
					{
						oState.Description = "Establishing connection with ZalriVio Monitor Service.";
					}
					m_Client.OpenProxy();
					oState.bReady = true;
				}
				catch (Exception ex)
				{
					m_ActionLog.Debug($"Failed to establish WCF connection, rest tries: {remainingTries}", ex);
					remainingTries--;
					oState.Success = eTestState.Failed;
					failedDescription = "Failed to establish connection with ZalriVio Monitor Service. " + sxDebug.GetRecursiveException(ex);
					if (validatingConnection)
					{
						Thread.Sleep(TimeSpan.FromSeconds(1.0));
					}
				}
			}
			// After all tries fail, the last error text becomes the description.
			if (!oState.bReady)
			{
				oState.Success = eTestState.Failed;
				oState.Description = failedDescription;
			}
			return oState.bReady;
		}

		// Returns true on success, false on failure
		private bool SetupMonitorService(BelmeZoSetupItem oState)
		{
			// When Install returns false with a result other than Failed or CredentialsFailure,
			// setup still continues to deploy, start and connect.
			m_ActionLog.Debug($"RunSetup - start for client id = {oState.ClientId}");
			var result = false;
			m_Client.State = eMonitorStatus.Installing;
			result = Install(oState);
			if (!result)
			{
				if (oState.Success == eTestState.Failed || oState.Success == eTestState.CredentialsFailure)
				{
					m_ActionLog.Debug($"RunSetup - install failed for client id = {oState.ClientId}");
					return result;
				}
			}

			// The certificate and byte-key deployments log their own errors and never stop setup.
			DeployAdvancedAuthenticationMode();
			DeployMak();

			m_Client.State = eMonitorStatus.StartingMonitor;
			result = StartMonitorService(oState);
			if (result)
			{
				// An invalid license still returns true: the client is set to Stopped with the
				// license message, and no WCF connection is attempted.
				if (!IsLicenseValidForMonitorDeployment())
				{
					m_ActionLog.Info($"Skipping WCF connection for client id = {oState.ClientId} - license is invalid/expired/missing");
					string licenseError = "Invalid, expired or missing license. The Monitor service stopped!";
					oState.Description = licenseError;
					m_Client.State = eMonitorStatus.Stopped;
					m_Client.ErrorDescription = licenseError;
					return true;
				}
				m_Client.State = eMonitorStatus.Connecting;
				// Waits 1 second between attempts, so reaching the service can take around 20
				// seconds before giving up.
				result &= EstablishWcfConnectionToMonitor(oState, validatingConnection: true);
				if (!result)
				{
					m_ActionLog.Debug($"RunSetup - failed to communicate with the Monitor service for client id = {oState.ClientId}");
					oState.Description = "Failed to communicate with the Monitor service.";
				}
				m_Client.State = eMonitorStatus.PendingSetup;
			}
			else
			{
				oState.Description = "Failed to start ZalriVio Monitor Service.";
			}
			return result;
		}

		/// <summary>
		/// Returns false only for a 404, a status other than "active" (compared
		/// case-insensitively), or an expire date that parses and is at or before UTC now. A
		/// missing organization id, a timeout, an exception or an unsuccessful non-404 result all
		/// return true. An unparsable date counts as not expired.
		/// </summary>
		private bool IsLicenseValidForMonitorDeployment()
		{
			try
			{
				string organizationId = m_aP?.CurrentOrganizationId.ToString();
				if (string.IsNullOrEmpty(organizationId))
				{
					m_ActionLog.Warn("IsLicenseValidForMonitorDeployment: Cannot check license - organization ID not available");
					return true;
				}

				var licenseManager = new DexLicenseManager();
				// Task.Run lets the async lookup be waited on with the 5-second timeout. When the
				// wait times out, the task is left running and its result is ignored.
				Task<DexOperationResult<DexLicenseData>> licenseTask = Task.Run(() => licenseManager.GetLicenseAsync(organizationId));
				if (!licenseTask.Wait(existentHealthReadyWaitTime))
				{
					m_ActionLog.Warn($"IsLicenseValidForMonitorDeployment: License check timed out after {existentHealthReadyWaitTime.TotalSeconds}s for OrgId: {organizationId}");
					return true;
				}

				// Read only after Wait succeeded. A faulted task surfaces as the
				// AggregateException caught below.
				DexOperationResult<DexLicenseData> licenseResult = licenseTask.Result;
				if (licenseResult?.StatusCode == HttpStatusCode.NotFound)
				{
					m_ActionLog.Warn("IsLicenseValidForMonitorDeployment: License not found (404) for OrgId: " + organizationId);
					return false;
				}

				if (licenseResult?.IsSuccess == true && licenseResult.Result != null)
				{
					DexLicenseData license = licenseResult.Result;
					if (!string.Equals(license.Status, "active", StringComparison.OrdinalIgnoreCase))
					{
						m_ActionLog.Warn("IsLicenseValidForMonitorDeployment: License status is '" + license.Status + "' (not active) for OrgId: " + organizationId);
						return false;
					}
					if (!string.IsNullOrEmpty(license.ExpireDate) && DateTime.TryParse(license.ExpireDate, out DateTime expireDate) && expireDate <= DateTime.UtcNow)
					{
						m_ActionLog.Warn($"IsLicenseValidForMonitorDeployment: License expired on {expireDate:yyyy-MM-dd} for OrgId: {organizationId}");
						return false;
					}
				}
				return true;
			}
			catch (AggregateException ex)
			{
				m_ActionLog.Warn("IsLicenseValidForMonitorDeployment: License check failed: " + (ex.InnerException?.Message ?? ex.Message));
				return true;
			}
			catch (Exception ex)
			{
				m_ActionLog.Warn("IsLicenseValidForMonitorDeployment: License check failed with exception: " + ex.Message);
				return true;
			}
		}

		/// <summary>
		/// Sets the client state to Redeploy and then runs the tenant-settings update, whose result
		/// it returns.
		/// </summary>
		private bool PerformUpdate(BelmeZoSetupItem oState)
		{
			m_Client.State = eMonitorStatus.Redeploy;
			return PerformUpdateTenantSettings(oState);
		}

		/// <summary>
		/// Does nothing unless an authentication controller was found and reports advanced mode.
		/// Errors are logged and never thrown, so setup and upgrade continue.
		/// </summary>
		private void DeployAdvancedAuthenticationMode()
		{
			try
			{
				if (_authenticationController == null || !_authenticationController.GetAdvancedMode())
				{
					return;
				}

				X509Certificate2 certificate = _authenticationController.GetCurrentCertificate();
				if (certificate == null)
				{
					m_ActionLog.Error("Error in OnAdvancedAuthenticationMode, certificate is null");
					return;
				}
				DistributeCertificate(certificate);
			}
			catch (Exception ex)
			{
				m_ActionLog.Error($"Error in OnAdvancedAuthenticationMode, {ex}");
			}
		}

		/// <summary>
		/// Sets the client state to PendingSetup when the target has the install mark and to
		/// Deploying otherwise. A failed registry read is traced and leaves the state unchanged.
		/// </summary>
		private void AnalyzeExistentMonitorVersion()
		{
			try
			{
				if (GetMonitorInstallMark())
				{
					m_Client.State = eMonitorStatus.PendingSetup;
				}
				else
				{
					m_Client.State = eMonitorStatus.Deploying;
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred while accessing remote registry for 'Install Mark'.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
			}
		}

		/// <summary>
		/// Checks the target OS over WMI, runs the command on the target, waits for the process,
		/// then checks the result. Exceptions propagate after the guard is released. For example,
		/// 6.1 runs the pkgmgr command, while 6.2 passes an empty command line.
		/// </summary>
		public void InstallDotNet(BelmeZoSetupItem oState)
		{
			string fqdn = m_FQDN;
			oState.Success = eTestState.Waiting;
			oState.Description = "Verifying compatible operating system version";
			try
			{
				EnterUserContext();
				Version osVersion = m_ProcessControl.GetOSVersionUsingWMI(out var osName);
				// Versions below 6 are rejected, and the message names the OS reported by WMI.
				if (osVersion.Major < 6)
				{
					string message = "ZalriVio supports installing .NET framework only on machines running Windows Vista/2008 or later.";
					throw new Exception($"{message}.\r\nVersion found on {fqdn} - {osName}.");
				}
				string commandLine = "";
				if (osVersion.Minor < 2)
				{
					commandLine = string.Format("pkgmgr.exe /iu:\"NetFx3\"");
				}
				oState.Description = $"Running command line '{commandLine}' on the remote machine.";
				int processId = m_ProcessControl.StartProcessUsingWMI(commandLine, false);
				// Waits up to 2 minutes for the process to exit, then a fixed 30 seconds, before
				// checking the result.
				WaitForProcessToExit(processId, TimeSpan.FromMinutes(2.0));
				// Wait for the installation to be finished
				Thread.Sleep(30000);

				oState.Description = "Verifying .NET installation result";
				paPreRequisitesTester preRequisitesTester = new paPreRequisitesTester(fqdn, UserContext);
				preRequisitesTester.oTimeout = new TimeSpan(0, 0, 5);
				string testError = string.Empty;
				bool verified = false;
				DateTime deadline = DateTime.Now.AddSeconds(10.0);
				// The 10-second deadline starts after the fixed 30-second sleep. A false result
				// with error text throws at once, a false result with empty text retries each
				// second, and a deadline passed without success throws.
				while (deadline.Subtract(DateTime.Now).TotalSeconds > 0.0)
				{
					testError = string.Empty;
					if (preRequisitesTester.TestDotNet35(out testError))
					{
						verified = true;
						break;
					}
					if (!string.IsNullOrEmpty(testError))
					{
						throw new Exception($"Could not verify .NET installation result. There was an error accessing remote registry using WMI.\r\n{testError}");
					}
					Thread.Sleep(1000);
				}
				if (!verified)
				{
					throw new Exception("Failed validating if .NET installation completed successfully due to operation timeout.");
				}
			}
			finally
			{
				LeaveUserContext();
			}
		}

		/// <summary>
		/// Polls the process every second until GetProcess returns null or the timeout passes.
		/// Query exceptions are ignored and polling continues. A timeout returns silently.
		/// </summary>
		private void WaitForProcessToExit(int processId, TimeSpan waitTimeout)
		{
			DateTime dateTime = DateTime.Now.Add(waitTimeout);
			while (DateTime.Now < dateTime)
			{
				try
				{
					using (ManagementBaseObject process = m_ProcessControl.GetProcess(processId))
					{
						if (process == null)
						{
							break;
						}
					}
				}
				catch (Exception)
				{
				}
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// If the service is not running, or the check throws, the client becomes Stopped and
		/// failedDescription holds the exception message. If the proxy never opens, State stays
		/// Connecting and failedDescription holds the last error.
		/// </summary>
		public void ConnectToMonitor(out string failedDescription, Guid userId, bool isOldMonitor = false)
		{
			m_ActionLog.Debug("event_name=enteredConnectToMonitor fqdn=" + m_FQDN);

			if (IsServiceRunning(out failedDescription))
			{
				m_ActionLog.Debug("event_name=monitorIsRunning fqdn=" + m_FQDN);
				// An invalid license stops here with the client set to Stopped, before any proxy
				// is opened.
				if (!IsLicenseValidForMonitorDeployment())
				{
					m_ActionLog.Info("Skipping WCF connection for fqdn=" + m_FQDN + " - license is invalid/expired/missing");
					string licenseError = "Invalid, expired or missing license. The Monitor service stopped!";
					failedDescription = licenseError;
					m_Client.State = eMonitorStatus.Stopped;
					m_Client.ErrorDescription = licenseError;
					return;
				}
				bool? isPrivateCloud = m_aP.CurrentSession?.IsPrivateCloud;
				m_Client.State = eMonitorStatus.Connecting;
				// For an old monitor, the previous proxy is closed first so the new connection
				// does not reuse it.
				if (isOldMonitor)
				{
					m_Client.CloseOldProxy();
				}

				if (EstablishWcfConnectionToMonitor(out failedDescription))
				{
					m_ActionLog.Debug("event_name=establishWCFConnectionReturnedTrue fqdn=" + m_FQDN);
					if (isOldMonitor)
					{
						MonitorCachedSettings cachedSettings = null;
						// A private-cloud session builds the cached settings from the cluster
						// site, and other sessions build them from shared configuration with a
						// fixed region id string.
						if (isPrivateCloud.Value)
						{
							m_ActionLog.Debug("===> COP Upgrading: BEFORE  CreateCachedSettingsData(_client.ClientConfig.ClusterSite)");
							MonitorServiceController mc = new MonitorServiceController(m_aP, null);
							cachedSettings = mc.CreateCachedSettingsData(m_Client.ClientConfig.ClusterSite);
							m_ActionLog.Debug("===> COP Upgrading: AFTER  CreateCachedSettingsData(_client.ClientConfig.ClusterSite)");
						}
						else
						{
							cachedSettings = GetCachedMonitorSettings("1827B8ED-1333-4798-AEC2-054F05EB1A98");
						}
						m_Client.CacheMonitorSettings(cachedSettings);
					}
					// Version checking runs before the install-mark check, so MismatchVersion is
					// updated even when the method returns early.
					m_Client.MismatchVersion = IsInOldVersion(out failedDescription);

					// With the install mark present, organization validation and login info are
					// skipped.
					if (GetMonitorInstallMark())
					{
						m_ActionLog.Debug("event_name=returnDueToInstallMark fqdn=" + m_FQDN);
						return;
					}

					if (!ValidateOrganization(out failedDescription, out CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginInfoResponse loginInfoResponse))
					{
						m_ActionLog.Debug("event_name=validatedOrganizationReturnedFalse fqdn=" + m_FQDN);
						m_Client.State = eMonitorStatus.Error;
						return;
					}
					m_ActionLog.Debug("event_name=validatedOrganizationReturnedTrue fqdn=" + m_FQDN);
					// Polls for up to 5 seconds. A null response sets Error, and a response with
					// messages puts the resolved text into failedDescription.
					loginInfoResponse = GetLoginInfoInner(userId);
					if (loginInfoResponse == null)
					{
						m_ActionLog.Debug("event_name=getLoginInfoInnerReturnedNull fqdn=" + m_FQDN);
						failedDescription = "Failed to establish connection.";
						m_Client.State = eMonitorStatus.Error;
					}
					else if (loginInfoResponse.HasMessages)
					{
						failedDescription = BelmeZoManager.ErrorResolve(loginInfoResponse.MonitorErrorsInfo);
						m_ActionLog.Debug($"event_name=GetLoginInfoSucceeded fqdn={m_FQDN} failedDescription={failedDescription}");
					}
				}
			}
			else
			{
				m_ActionLog.Debug("event_name=monitorIsNotRunning fqdn=" + m_FQDN);
				m_Client.State = eMonitorStatus.Stopped;
			}

		}

		/// <summary>
		/// The key-chain items are the union of the monitor shared chain and the shared chain,
		/// compared by key. Union keeps the first item it sees, so on a duplicate key the
		/// monitor-chain item wins. The advanced settings map to null when none exist.
		/// </summary>
		private MonitorCachedSettings GetCachedMonitorSettings(string regionId)
		{
			var cachedSettings = new MonitorCachedSettings();
			var monitorSharedConfigSynchronizer = ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>();
			var monitorKeyChainItems = KeyChainFactory.MonitorSharedChain.GetItems().Union(KeyChainFactory.SharedChain.GetItems(), new KeyChainByKeyEqualityComparer()).Select(keyChainItem => new MonitorKeyChainItem(keyChainItem));
			cachedSettings.MonitorKeyChainItems = new System.Collections.ObjectModel.Collection<MonitorKeyChainItem>(monitorKeyChainItems.ToList());

			var allIdentities = monitorSharedConfigSynchronizer.GetMonitorADConnection().Select(adConnectionModel => adConnectionModel.ToMonitorDomainIdentity()).ToList();
			cachedSettings.AllIdentities = new System.Collections.ObjectModel.Collection<MonitorDomainIdentity>(allIdentities);
			cachedSettings.ProxySettings = monitorSharedConfigSynchronizer.GetMonitorProxySettings(regionId);
			cachedSettings.AgentAdvancedSettings = monitorSharedConfigSynchronizer.GetMonitorAdvancedSettings()?.MapToOptions();
			cachedSettings.InstallingUser = m_aP.CurrentSession.AccountContext?.Account?.UserId.ToString();
			cachedSettings.Mak = OrganizationManagerAdapter.OrganizationManager?.Mak;
			return cachedSettings;
		}

		/// <summary>
		/// A null login response falls back to VerifyOrgId against the current organization id. A
		/// response with messages returns false with the resolved text, and a different
		/// organization sets Error. A match copies the monitor's reported status into the client
		/// state. Other exceptions are wrapped in a general Exception and rethrown.
		/// </summary>
		private bool ValidateOrganization(out string failedDescription, out CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginInfoResponse outLoginInfo)
		{
			m_ActionLog.Debug($"event_name=enteredValidatedOrganization fqdn={m_FQDN}");

			try
			{
				outLoginInfo = m_MonitorManager.GetLoginInfo(new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetLoginInfoRequest(), m_Client.ClientId);
				failedDescription = string.Empty;

				if (outLoginInfo == null)
				{
					m_ActionLog.Debug($"event_name=getLoginInfoReturnedNull fqdn={m_FQDN}");
					try
					{
						m_ProcessControl.VerifyOrgId(m_aP.CurrentOrganizationId.ToString());
						m_ActionLog.Debug($"event_name=verifyOrgIdSucceeded fqdn={m_FQDN}");
						return true;
					}
					catch (OrganizationValidationException ex)
					{
						m_ActionLog.Warn($"event_name=organizationValidationException fqdn={m_FQDN}", ex);
						failedDescription = "The monitor already belongs to another organization or could not validate organization.";
						m_Client.State = eMonitorStatus.Error;
						return false;
					}
				}

				if (outLoginInfo.HasMessages)
				{
					failedDescription = BelmeZoManager.ErrorResolve(outLoginInfo.MonitorErrorsInfo);
					m_ActionLog.Debug($"event_name=getLoginInfoFailed fqdn={m_FQDN} failedDescription={failedDescription}");
					return false;
				}

				if (!m_MonitorManager.ValidateOrganization(outLoginInfo.LoginInfo.OrganizationId))
				{
					m_ActionLog.Debug($"event_name=validateOrganizationFailed fqdn={m_FQDN}");
					failedDescription = "The monitor already belongs to another organization or could not validate organization.";
					m_Client.State = eMonitorStatus.Error;
					return false;
				}

				m_ActionLog.Debug($"event_name=getLoginInfoSucceeded fqdn={m_FQDN} monitorStatus={outLoginInfo.MonitorStatus}");
				m_Client.State = outLoginInfo.MonitorStatus;

				return true;
			}
			catch (Exception ex)
			{
				m_ActionLog.Debug($"event_name=exceptionInValidateOrganization fqdn={m_FQDN}", ex);
				throw new Exception("Unexpected error occurred while querying for ZalriVio organization.", ex);
			}
		}

		/// <summary>
		/// Takes the running version from CheckStatus and queries version info only when that
		/// response is null or has no version. A null response marks the client Error and returns
		/// false. A response with messages also returns false, with the resolved login-info or
		/// status errors; otherwise UpgradeNeeded decides.
		/// </summary>
		private bool IsInOldVersion(out string failedDescription)
		{
			failedDescription = string.Empty;
			MonitorBaseResponse monitorBaseResponse = m_MonitorManager.CheckStatus(m_Client);
			string runningVersion;

			// Use the version from the existing connection.
			if (monitorBaseResponse != null && !string.IsNullOrEmpty(monitorBaseResponse.MonitorVersion))
			{
				runningVersion = monitorBaseResponse.MonitorVersion;
			}
			else
			{
				GetVersionInfoResponse versionInfoResponse = m_MonitorManager.GetVersionInfo(new GetVersionInfoRequest(), m_Client.ClientId);
				monitorBaseResponse = versionInfoResponse;
				runningVersion = versionInfoResponse?.RunningVersion;
			}

			if (monitorBaseResponse == null)
			{
				m_Client.MonitorClientState = eMonitorClientState.Error;
				m_Client.ErrorDescription = string.Format("An error occurred while ZalriVio was attempting to communicate with this monitor instance.\r\nPlease ensure that the monitor machine is available\r\nand that TCP port 40706 is not blocked by a firewall.");
				return false;
			}

			m_Client.RunnigVersion = runningVersion;

			if (monitorBaseResponse.HasMessages)
			{
				var resp = m_MonitorManager.GetLoginInfo(new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetLoginInfoRequest(), m_Client.ClientId);
				if (resp.HasMessages)
				{
					failedDescription = BelmeZoManager.ErrorResolve(resp.MonitorErrorsInfo);
					return false;
				}
				else
				{
					failedDescription = BelmeZoManager.ErrorResolve(monitorBaseResponse.MonitorErrorsInfo);
					return false;
				}
			}

			return m_MonitorManager.UpgradeNeeded(runningVersion);
		}

		/// <summary>
		/// Enters the process-control context directly, not through the guard. Any exception
		/// returns false with its message, and the context is exited in every case.
		/// </summary>
		private bool IsServiceRunning(out string failedDescription)
		{
			failedDescription = string.Empty;
			try
			{
				m_ProcessControl.EnterUserContext();
				if (m_ProcessControl.IsRunning())
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				failedDescription = ex.Message;
				return false;
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
			}
			return false;
		}

		/// <summary>
		/// Tries to open the proxy up to 20 times and sleeps 1 second after each failure, including
		/// the last one. failedDescription keeps the text of the most recent error.
		/// </summary>
		private bool EstablishWcfConnectionToMonitor(out string failedDescription)
		{
			m_ActionLog.Info("event_name=EstablishingWcfConnectionToMonitor fqdn=" + m_FQDN);
			failedDescription = string.Empty;
			for (int i = 1; i <= 20; i++)
			{
				try
				{
					m_Client.OpenProxy();
					m_ActionLog.Info($"event_name=EstablishedWcfConnectionToMonitor fqdn={m_FQDN} tryNumber={i}");
					return true;
				}
				catch (Exception ex)
				{
					failedDescription = "Failed to establish connection with ZalriVio Monitor Service. " + sxDebug.GetRecursiveException(ex);
				}
				Thread.Sleep(TimeSpan.FromSeconds(1.0));
			}

			m_ActionLog.Warn($"event_name=FailedToEstablishWcfConnectionToMonitor fqdn={m_FQDN} error='{failedDescription}'");

			return false;
		}

		/// <summary>
		/// Polls GetLoginInfo every 500 ms within a 5-second window, which is about 10 attempts.
		/// The window is checked against the start time, so at least one attempt runs. Exceptions
		/// are traced and null is returned.
		/// </summary>
		private CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginInfoResponse GetLoginInfoInner(Guid userId)
		{
			m_ActionLog.Debug($"event_name=enteredGetLoginInfoInner fqdn={m_FQDN}");
			CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginInfoResponse loginInfoResponse = null;
			try
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(5.0);
				DateTime t = DateTime.Now;
				for (int i = 1; t.Add(timeSpan) > DateTime.Now; i++)
				{
					m_ActionLog.Debug($"event_name=gettingLoginInfo fqdn={m_FQDN} tryNumber={i}");
					loginInfoResponse = m_MonitorManager.GetLoginInfo(new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetLoginInfoRequest(), m_Client.ClientId);
					if (loginInfoResponse != null)
					{
						m_ActionLog.Debug($"event_name=gotLoginInfo fqdn={m_FQDN} tryNumber={i} monitorStatus={loginInfoResponse.MonitorStatus}");
						break;
					}
					m_ActionLog.Debug($"event_name=getLoginInfoReturnedNull fqdn={m_FQDN} tryNumber={i}");
					Thread.Sleep(500);
				}
				if (loginInfoResponse != null)
				{
					m_Client.State = loginInfoResponse.MonitorStatus;
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred while ZalriVio Monitor was logging in.\r\n" + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
			}
			return loginInfoResponse;
		}

		/// <summary>
		/// Returns true without changing state when the service is already running. Start errors
		/// return false with their message, and the context is exited in every case.
		/// </summary>
		public bool Start(out string failedDescription)
		{
			failedDescription = string.Empty;
			try
			{
				m_ProcessControl.EnterUserContext();
				if (m_ProcessControl.IsRunning())
				{
					return true;
				}
				m_Client.State = eMonitorStatus.StartingMonitor;
				m_ProcessControl.Start();
			}
			catch (Exception ex)
			{
				failedDescription = ex.Message;
				return false;
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
			}
			return true;
		}

		/// <summary>
		/// Returns true when the service is already stopped. A stop error returns false with its
		/// message.
		/// </summary>
		public bool StopMonitor(out string failedDescription)
		{
			failedDescription = string.Empty;
			try
			{
				m_ProcessControl.EnterUserContext();
				if (!m_ProcessControl.IsRunning())
				{
					return true;
				}
				m_ProcessControl.Stop();
			}
			catch (Exception ex)
			{
				failedDescription = ex.Message;
				return false;
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
			}
			return true;
		}

		/// <summary>
		/// Uninstall exceptions propagate to the caller after the context is exited; otherwise it
		/// returns true.
		/// </summary>
		public bool UninstallMonitor(bool deleteProfile)
		{
			try
			{
				m_ProcessControl.EnterUserContext();
				m_ProcessControl.UninstallService(deleteProfile);
			}
			catch
			{
				throw;
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
			}
			return true;
		}

		/// <summary>
		/// Delete errors are traced as warnings and not thrown.
		/// </summary>
		public void DeleteFiles()
		{
			try
			{
				m_ProcessControl.EnterUserContext();
				m_ProcessControl.DeleteFiles();
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Error deleting ZalriVio Monitor files." + sxEventLog.GetExceptionDescription(ex, true), Array.Empty<object>());
			}
			finally
			{
				m_ProcessControl.ExitUserContext();
			}
		}

		/// <summary>
		/// Does nothing when no process control exists, and enters no user context.
		/// </summary>
		public void RemoveInstallMark()
		{
			m_ProcessControl?.RemoveInstallMark();
		}

		public void RemovePropertiesFromRemoteRegistry()
		{
			m_ProcessControl?.RemovePropertiesFromRemoteRegistry();
		}

		/// <summary>
		/// This and the following pass-through methods call the process control without entering
		/// the user context.
		/// </summary>
		public bool GetMonitorInstallMark()
		{
			return m_ProcessControl.GetMonitorInstallMark();
		}

		public bool ServiceRunningOnTheSamePort(int port)
		{
			return m_ProcessControl.ServiceRunningOnTheSamePort(port);
		}

		public void ChangeServicePort(int port)
		{
			m_ProcessControl.ChangeServicePort(port);
		}

		public int GetMonitorPort()
		{
			return m_ProcessControl.GetListeningPort(); 
		}

		/// <summary>
		/// The GC server mode must be set on the process control before Upgrade runs. Exceptions
		/// from Upgrade or the request propagate, while the certificate and key deployments after
		/// it only log their errors.
		/// </summary>
		public void Upgrade(bool discardVersionCheck)
		{
			m_ProcessControl.GcServerMode = m_aP.OrganizationSettingsComponent?.OrganizationSettings?.GcServerMode;
			m_ProcessControl.Upgrade(discardVersionCheck);
			SendInstallOrUpdateMonitorRequest();
			DeployAdvancedAuthenticationMode();
			DeployMak();
		}

		/// <summary>
		/// The key is read before the try block, so only a null key and distribution errors are
		/// handled here.
		/// </summary>
		private void DeployMak()
		{
			byte[] mak = OrganizationManagerAdapter.OrganizationManager.Mak;
			try
			{
				if (mak == null)
				{
					m_ActionLog.Error("Error in OnMakMode, Mak is null");
					return;
				}
				DistributeMak(mak);
			}
			catch (Exception ex)
			{
				m_ActionLog.Error($"Error in OnMakMode, {ex}");
			}
		}

		/// <summary>
		/// Distribution errors are logged with the client's server name and not thrown.
		/// </summary>
		private void DistributeMak(byte[] mak)
		{
			try
			{
				m_ProcessControl.DistributeMak(mak);
			}
			catch (Exception ex)
			{
				m_ActionLog.Error("Failed to distribute the mak on monitor " + m_Client?.ServerFQDN + ".\r\n", ex);
			}
		}

		/// <summary>
		/// Returns the process control's own result, or false when it throws.
		/// </summary>
		public bool DistributeCertificate(X509Certificate2 certificate)
		{
			bool certificateOperationSucceeded = false;
			try
			{
				certificateOperationSucceeded = m_ProcessControl.DistributeCertificate(certificate);
				m_ActionLog.Info($"Finished to distribute the certificate on monitor {m_Client?.ServerFQDN}, result = {certificateOperationSucceeded}");
			}
			catch (Exception ex)
			{
				m_ActionLog.Error("Failed to distribute the certificate on monitor " + m_Client?.ServerFQDN + ".\r\n", ex);
				certificateOperationSucceeded = false;
			}
			return certificateOperationSucceeded;
		}
	}
}
