/*
 * Sends connect, disconnect, settings-validation, change-password and info-request operations to a
 * remote agent, all through one action handler id, with the operation code, target agent guid and
 * connection settings carried in a property bag. Each operation builds the bag, wraps it in an
 * action for the current user and starts it on the connection or information source. Results come
 * back through status-change callbacks that complete a TaskCompletionSource once the action
 * reports Done. Connect, validate and info requests register the connection first. When the agent
 * reports that the extension is not installed, they can install it in the background and retry
 * once with installing turned off.
 */
using System;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
	public partial class ExtensionConnectionProvider : IExtensionConnectionProvider
	{
		/// <summary>
		/// Failure message for EnsurePasswordNotEmptyOrThrow in the connect and change-settings
		/// paths.
		/// </summary>
		private const string CouldNotGetPasswordErrorMessage =
			"The password was not yet synced to this Monitor. Another attempt will be performed in 5 minutes. In case this error continues, re-enter the password in the Monitors settings screen.";
		/// <summary>
		/// Every action built in this class targets this one handler, so only the OperationCode
		/// value tells the operations apart.
		/// </summary>
		private const string InformationSourceActionHandlerId = "58646DFF-10A4-4144-A4EF-9F92EE484E25";
		/// <summary>
		/// Property bag keys. Each operation sets the operation code and target guid; all except
		/// the initial bag creation also set the settings.
		/// </summary>
		private const string OperationCodeProperty = "OperationCode";
		private const string TargetAgentGuidProperty = "targetAgentGuid";
		private const string ConnectionSettingsProperty = "ConnectionSettings";
		/// <summary>
		/// Values written under OperationCodeProperty, one per public operation below.
		/// </summary>
		private const int ConnectOperationCode = 0;
		private const int DisconnectOperationCode = 1;
		private const int ValidateConnectionSettingsOperationCode = 2;
		private const int ChangePasswordOperationCode = 3;
		private const int GetConnectionInfoOperationCode = 5;
		private static readonly ILog log = LogManager.GetLogger(
			"CalnoRix.ZalriVio.Client.AgentsManagement.ExtensionConnectionProvider");

		/// <summary>
		/// Disconnects from the source and blocks for up to 10 seconds waiting for Done. Every
		/// exception is caught and logged, so the returned task never faults, and a timeout is only
		/// logged as a warning.
		/// </summary>
		public async Task TerminateExtensionInformationSource(ExtensionInformationSource informationSource)
		{
			try
			{
				// The connection id, as a string, serves both as the target agent guid and in log
				// messages.
				var informationSourceGuid = informationSource.Connection.Id.ToString();
				
				var actionPropertyBag = InstructionFactory.CreateFactory().GetActionEventHandler(
						InformationSourceActionHandlerId)
					.CreateDefaultActionPropertyBag();
				actionPropertyBag.TrySetValue(OperationCodeProperty, DisconnectOperationCode);
				actionPropertyBag.TrySetValue(TargetAgentGuidProperty, informationSourceGuid);
				actionPropertyBag.TrySetValue(ConnectionSettingsProperty, informationSource.Settings);

				ActionConfig actionConfig = new ActionConfig(InformationSourceActionHandlerId);
				actionConfig.PropertyBag = actionPropertyBag;

				// Passes no action entity. The user comes from GetUser through
				// CreateActionWithCurrentUser.
				var action = CreateActionWithCurrentUser(actionConfig, null);

				log.Debug($"Disconnecting from information source {informationSourceGuid} ...");
				var actionInvocation = await informationSource.StartActionAsync(action);
				log.Debug($"Waiting for completion of disconnect from information source {informationSourceGuid} ...");

				// The result only decides which log line is written. The disconnect is not retried
				// or cancelled here.
				var actionCompletedInTime = WaitForConditionOnActionStatusChange(actionInvocation, TimeSpan.FromSeconds(10));

				if (actionCompletedInTime)
				{
					log.Debug($"Completed disconnect from information source {informationSourceGuid}");
				}
				else
				{
					log.Warn($"Disconnect from information source {informationSourceGuid} has timed out");
				}
			}
			catch (Exception e)
			{
				log.Error("An error occurred while disconnecting hypervisor information source.", e);
			}
		}

		/// <summary>
		/// Turns status-change notifications into a bounded wait. It returns true only if a Done
		/// notification completes the signal task before the timeout task does.
		/// </summary>
		private static bool WaitForConditionOnActionStatusChange(
			ActionInvocationContext actionInvocation, TimeSpan timeout)
		{
			// The bool value is never read. Only which task finishes first matters.
			var taskCompletionSource = new TaskCompletionSource<bool>();

			var conditionAlreadySatisfied = false;
			
			var context = actionInvocation.OnActionStatusChanged((action, notifiedTime) =>
			{
				if (action.eExecutionStatus == eActionState.Done)
				{
					// The flag keeps a second Done notification from calling SetResult again,
					// which would throw because the task is already completed.
					if (!conditionAlreadySatisfied)
					{
						taskCompletionSource.SetResult(true);
						conditionAlreadySatisfied = true;
					}
				}
			});
			// This blocks the calling thread for up to the timeout. A true result means Done
			// was seen first; on timeout the status handler stays registered and the action is not
			// cancelled.
			return Task.WhenAny(taskCompletionSource.Task, Task.Delay(timeout)).GetAwaiter().GetResult() ==
			       taskCompletionSource.Task;
		}

		/// <summary>
		/// Creates an action for the handler config with the user from GetUser, origin "Console"
		/// and the given entity, which may be null.
		/// </summary>
		public paAction CreateActionWithCurrentUser(ActionConfig config, IActionEntity ent)
		{
			var accountName = ZalriVioSession.Current.AccountContext.Account.UserName;
			var userID = ZalriVioSession.Current.OrganizationContext.EnvId + accountName;
			return InstructionFactory.CreateFactory().CreateAction(config, ent, GetUser(), "Console", false, null);
		}

		/// <summary>
		/// Registers the connection, then checks credentials and sends the connect operation.
		/// Exceptions raised inside the try, including credential failures, are stored in the
		/// completion source and rethrown by the final await. Registration failures propagate
		/// directly.
		/// </summary>
		public async Task InitiateExtensionInformationSource(ExtensionInformationSource informationSource)
		{
			var connection = informationSource.Connection;
			await InstallHypervisorExtensionIfNeeded(connection);

			var taskCompletionSource = new TaskCompletionSource<ExtensionConnectionInfo>();

			try
			{
				var informationSourceGuid = informationSource.Connection.Id;
				var informationSourceGuidString = informationSourceGuid.ToString();
				var actionPropertyBag = InstructionFactory.CreateFactory()
					.GetActionEventHandler(InformationSourceActionHandlerId)
					.CreateDefaultActionPropertyBag();
				actionPropertyBag.TrySetValue(OperationCodeProperty, ConnectOperationCode);
				actionPropertyBag.TrySetValue(TargetAgentGuidProperty, informationSourceGuidString);
				// Password completion runs only when collection does not happen in the agent. The
				// not-empty check at the later step runs in both cases.
				if (!informationSource.Settings.CollectsInAgent)
				{
					CredentialsHelper.CompletePasswordOrThrow(informationSource.Settings);
				}
				// Runs before the not-empty check, so a failure in shared-credential validation is
				// reported first.
				ValidateSharedCredentials(informationSource);
				CredentialsHelper.EnsurePasswordNotEmptyOrThrow(informationSource.Settings, CouldNotGetPasswordErrorMessage);
				actionPropertyBag.TrySetValue(ConnectionSettingsProperty, informationSource.Settings);
				log.Debug($"Connecting to information source {informationSourceGuidString} ...");

				// True allows one install-and-retry if the agent reports the extension missing.
				await ConnectExtensionInformationSource(informationSource, taskCompletionSource, actionPropertyBag, true);
			}
			catch (Exception inner)
			{
				taskCompletionSource.TrySetException(inner);
			}

			// Completes only when the agent reports Done or an exception is set; with no
			// Done notification this await never returns, as there is no timeout here.
			await taskCompletionSource.Task;
		}

		/// <summary>
		/// Validates shared credentials only when the settings use them and the console engine is
		/// not a Monitor.
		/// </summary>
		private static void ValidateSharedCredentials(ExtensionInformationSource informationSourceConfiguration)
		{
			if (!informationSourceConfiguration.Settings.UsesSharedCredentials ||
			    ServiceDirector.GetService<paConsoleEngine>().IsMonitor)
				return; //no validations are necessary for this scenario

			CredentialsHelper.ValidateUsedCredentials(informationSourceConfiguration.Settings);
		}

		/// <summary>
		/// Fills in the proxy password from a keychain item. It tries the shared chain by
		/// credentials key first, then the primary chain by proxy user name, using an empty name
		/// when that is null. If neither finds an item, the settings are left unchanged.
		/// </summary>
		private void SetProxyCredentials(VMConnectionSettings connectionInfo)
		{
			if (connectionInfo.ProxySettings == null ||
			    string.IsNullOrEmpty(connectionInfo.ProxySettings.CredentialsKey))
				return;

			var keychainItemKey = connectionInfo.ProxySettings.CredentialsKey;

			KeyChainItem keyChainItem = KeyChainFactory.SharedChain.FindKeyChainItemByKey(keychainItemKey);

			if (keyChainItem == null)
				keyChainItem = KeyChainFactory.PrimaryChain.FindKeyChainItem(connectionInfo.ProxySettings.sUserName ?? string.Empty);

			//apply proxy password if a keychain item was found
			if (keyChainItem != null)
				connectionInfo.ProxySettings.SetPassword(keyChainItem.getClearTextPassword());
		}

		/// Changes the settings of the VM management extension provider
		public async Task ChangeExtensionSourceSettings(ExtensionInformationSource informationSource)
		{
			// Unlike the connect path, this does not register first and has no install retry, and
			// password completion runs regardless of CollectsInAgent. A not-installed result
			// simply faults the task.
			var informationSourceTaskCompletionSource = new TaskCompletionSource<ExtensionConnectionInfo>();

			try
			{
				var actionPropertyBag = InstructionFactory.CreateFactory()
					.GetActionEventHandler(InformationSourceActionHandlerId)
					.CreateDefaultActionPropertyBag();
				actionPropertyBag.TrySetValue(OperationCodeProperty, ChangePasswordOperationCode);
				actionPropertyBag.TrySetValue(TargetAgentGuidProperty, informationSource.Connection.Id.ToString());
				CredentialsHelper.CompletePasswordOrThrow(informationSource.Settings);
				CredentialsHelper.EnsurePasswordNotEmptyOrThrow(informationSource.Settings, CouldNotGetPasswordErrorMessage);
				// Only this operation applies proxy credentials before the settings go into the
				// bag.
				SetProxyCredentials(informationSource.Settings);
				actionPropertyBag.TrySetValue(ConnectionSettingsProperty, informationSource.Settings);
				ActionConfig actionConfig =
					new ActionConfig(InformationSourceActionHandlerId);
				actionConfig.PropertyBag = actionPropertyBag;
				// Same arguments that CreateActionWithCurrentUser would pass, built inline.
				var action = InstructionFactory.CreateFactory().CreateAction(actionConfig, null, GetUser(), "Console", false, null);
				var actionInvocation = await informationSource.StartActionAsync(action);
				// Registered after StartActionAsync returns; completion depends on a Done
				// notification arriving through this handler.
				actionInvocation.OnActionStatusChanged((updatedAction, notifiedTime) =>
				{
					if (updatedAction.eExecutionStatus != eActionState.Done)
						return;

					try
					{
						var connectionInfo = ExtensionConnectionInfo.FromActionResult(updatedAction,
							informationSource.Settings.ExtensionType);
						// TrySetResult and TrySetException ignore later notifications once the
						// task has completed, so repeated Done events are harmless.
						informationSourceTaskCompletionSource.TrySetResult(connectionInfo);
					}
					catch (Exception inner)
					{
						informationSourceTaskCompletionSource.TrySetException(inner);
					}
				});
			}
			catch (Exception e)
			{
				informationSourceTaskCompletionSource.TrySetException(e);
			}

			// Like the connect path, this waits with no timeout for a Done notification or a
			// stored exception.
			await informationSourceTaskCompletionSource.Task;
		}
		/// <summary>
		/// Virtual so a subclass can supply a different user scope. Every action created in this
		/// class takes its user from here.
		/// </summary>
		public virtual UserScope GetUser()
		{
			return paUserInfo.Current;
		}

		/// <summary>
		/// Like InitiateExtensionInformationSource, but it uses caller-supplied settings, skips the
		/// shared-credential and not-empty checks, and returns the connection info parsed from the
		/// Done result.
		/// </summary>
		public async Task<ExtensionConnectionInfo> ValidateExtensionConnectionSettings(AgentConnection connection,
			VMConnectionSettings settings)
		{
			await InstallHypervisorExtensionIfNeeded(connection);

			var taskCompletionSource = new TaskCompletionSource<ExtensionConnectionInfo>();

			try
			{
				var actionPropertyBag = InstructionFactory.CreateFactory()
					.GetActionEventHandler(InformationSourceActionHandlerId)
					.CreateDefaultActionPropertyBag();
				Guid informationSourceGuid = connection.Id;
				string informationSourceGuidString = informationSourceGuid.ToString();
				actionPropertyBag.TrySetValue(OperationCodeProperty, ValidateConnectionSettingsOperationCode);
				actionPropertyBag.TrySetValue(TargetAgentGuidProperty, informationSourceGuidString);
				if (!settings.CollectsInAgent)
				{
					CredentialsHelper.CompletePasswordOrThrow(settings);
				}
				actionPropertyBag.TrySetValue(ConnectionSettingsProperty, settings);

				await ConnectExtensionInformationSource(connection, settings, taskCompletionSource, actionPropertyBag, true);
			}
			catch (Exception inner)
			{
				taskCompletionSource.TrySetException(inner);
			}

			var response = await taskCompletionSource.Task;
			return response;
		}

		/// <summary>
		/// Identical to ValidateExtensionConnectionSettings except for the operation code sent.
		/// </summary>
		public async Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(AgentConnection connection,
			VMConnectionSettings settings)
		{
			await InstallHypervisorExtensionIfNeeded(connection);

			var taskCompletionSource = new TaskCompletionSource<ExtensionConnectionInfo>();

			try
			{
				var actionPropertyBag = InstructionFactory.CreateFactory()
					.GetActionEventHandler(InformationSourceActionHandlerId)
					.CreateDefaultActionPropertyBag();
				Guid informationSourceGuid = connection.Id;
				string informationSourceGuidString = informationSourceGuid.ToString();
				actionPropertyBag.TrySetValue(OperationCodeProperty, GetConnectionInfoOperationCode);
				actionPropertyBag.TrySetValue(TargetAgentGuidProperty, informationSourceGuidString);
				if (!settings.CollectsInAgent)
				{
					CredentialsHelper.CompletePasswordOrThrow(settings);
				}
				actionPropertyBag.TrySetValue(ConnectionSettingsProperty, settings);
				await ConnectExtensionInformationSource(connection, settings, taskCompletionSource, actionPropertyBag, true);
			}
			catch (Exception inner)
			{
				taskCompletionSource.TrySetException(inner);
			}

			var response = await taskCompletionSource.Task;

			return response;
		}

		/// <summary>
		/// Sends a register request with monitoring off and empty custom fields. It runs before
		/// each connect, validate and info operation.
		/// </summary>
		private static async Task InstallHypervisorExtensionIfNeeded(AgentConnection connection)
		{
			var registerRequest = new RegisterRequest
			{
				CustomFields = new CustomFieldsCollection(),
				StartMonitoring = false
			};
			var registrationResponse = await connection.RegisterAsync(registerRequest);
		}

		/// <summary>
		/// Starts the prepared action on a plain agent connection, then maps the Done notification
		/// to the completion source. Parse failures fault it, while a missing extension may trigger
		/// install-and-retry.
		/// </summary>
		private async Task ConnectExtensionInformationSource(AgentConnection connection,
			VMConnectionSettings connectionSettings, TaskCompletionSource<ExtensionConnectionInfo> taskCompletionSource,
			ActionPropertyBag actionPropertyBag,
			bool allowInstall = false)
		{
			var connectActionConfig = new ActionConfig(InformationSourceActionHandlerId);
			connectActionConfig.PropertyBag = actionPropertyBag;
			var connectAction = InstructionFactory.CreateFactory().CreateAction(connectActionConfig, null, GetUser(), "Console", false, null);
			// The handler is attached only after the start call returns, and the method returns
			// without waiting for the result.
			var actionInvocation = await connection.StartActionAsync(connectAction);

			actionInvocation.OnActionStatusChanged((action, notifiedTime) =>
			{
				// Only Done carries a result; every other state is ignored and the task stays
				// pending.
				if (action.eExecutionStatus != eActionState.Done)
					return;

				try
				{
					var connectionInfo = ExtensionConnectionInfo.FromActionResult(action, connectionSettings.ExtensionType);
					taskCompletionSource.TrySetResult(connectionInfo);
				}
				catch (ExtensionNotInstalledException inner)
				{
					// The agent reports its runtime in the Done action. Install is attempted only
					// when this value is non-empty, installing is allowed and the connection has a
					// deployment provider. For example, allowInstall true with an empty runtime
					// faults the task with the original exception.
					string clrRuntime = Convert.ToString(action.GetProperty("CLR_Runtime"));

					if (allowInstall && !string.IsNullOrEmpty(clrRuntime) && connection.DeploymentProvider != null)
					{
						// Runs without being awaited, so the callback returns at once. The outcome
						// reaches the caller only through the completion source.
						var _ = Task.Run(async () =>
						{
							try
							{
								await connection.DeploymentProvider.InstallHypervisorExtension(connection, clrRuntime,
									connectionSettings.ExtensionType);
								// allowInstall is left at its default of false, so a second
								// not-installed result faults the task instead of installing
								// again.
								await ConnectExtensionInformationSource(connection, connectionSettings,
									taskCompletionSource,
									actionPropertyBag);
							}
							catch (AggregateException aggregateException)
							{
								// Passes the inner exceptions to the completion source. Only the
								// first one set is kept.
								aggregateException.Handle(handledException => taskCompletionSource.TrySetException(handledException));
							}
							catch (Exception installException)
							{
								taskCompletionSource.TrySetException(installException);
							}
						});
					}
					else
					{
						taskCompletionSource.TrySetException(inner);
					}
				}
				catch (Exception inner)
				{
					taskCompletionSource.TrySetException(inner);
				}
			});
		}

		/// <summary>
		/// Same flow as the connection overload, but driven by an information source. It reads the
		/// extension type from the source's settings and calls RaiseDeploy before installing.
		/// </summary>
		private async Task ConnectExtensionInformationSource(ExtensionInformationSource informationSource,
			TaskCompletionSource<ExtensionConnectionInfo> taskCompletionSource,
			ActionPropertyBag actionPropertyBag,
			bool allowInstall = false)
		{
			var connectActionConfig = new ActionConfig(InformationSourceActionHandlerId);
			connectActionConfig.PropertyBag = actionPropertyBag;
			var connectAction = InstructionFactory.CreateFactory().CreateAction(connectActionConfig, null, GetUser(), "Console", false, null);
			var actionInvocation = await informationSource.StartActionAsync(connectAction);

			actionInvocation.OnActionStatusChanged((action, notifiedTime) =>
			{
				try
				{
					// The Done check is inside the try here. Both orders give the same result,
					// because the check itself does not throw the caught exceptions.
					if (action.eExecutionStatus != eActionState.Done)
						return;

					var connectionInfo = ExtensionConnectionInfo.FromActionResult(action,
						informationSource.Settings.ExtensionType);
					
					taskCompletionSource.TrySetResult(connectionInfo);
				}
				catch (ExtensionNotInstalledException inner)
				{
					string clrRuntime = Convert.ToString(action.GetProperty("CLR_Runtime"));

					if (string.IsNullOrEmpty(clrRuntime))
					{
						// allowInstall is captured by the callback, so clearing it also blocks
						// installing on any later notification from this invocation.
						allowInstall = false;
					}

					if (allowInstall && informationSource.Connection.DeploymentProvider != null)
					{
						var _ = Task.Run(async () =>
						{
							try
							{
								var connection = informationSource.Connection;
								var deploymentProvider = connection.DeploymentProvider;
								var extensionType = informationSource.Settings.ExtensionType;

								// Notifies listeners with the reported runtime before the install
								// begins. If it throws, the task faults and no install runs.
								informationSource.RaiseDeploy(clrRuntime);
								
								await deploymentProvider.InstallHypervisorExtension(connection, clrRuntime,
									extensionType);
								// The retry omits allowInstall, so it defaults to false, and the
								// same completion source is reused for the final result.
								await ConnectExtensionInformationSource(informationSource,
									taskCompletionSource,
									actionPropertyBag);
							}
							catch (AggregateException aggregateException)
							{
								aggregateException.Handle(handledException => taskCompletionSource.TrySetException(handledException));
							}
							catch (Exception installException)
							{
								taskCompletionSource.TrySetException(installException);
							}
						});
					}
					else
					{
						taskCompletionSource.TrySetException(inner);
					}
				}
				catch (Exception inner)
				{
					taskCompletionSource.TrySetException(inner);
				}
			});
		}
	}
}
