/*
 * Connects, starts, stops and disconnects hypervisor information sources by building a property
 * bag for one command-generator action, tagging it with an operation code and the connection id,
 * and passing it to the action runner. Every method except disconnect and registration checks
 * credentials first. Those methods route any failure into a TaskCompletionSource whose task the
 * caller awaits. The start and stop variants call PrepareConnectionAsync before anything else.
 * Disconnect waits a bounded time for its action and only logs errors.
 */
using paGlobal;
using CalnoRix.ZalriVio.AgentInvocation;
using CalnoRix.ZalriVio.Client.Shared.Providers.Connections;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.UMPrivateCloud.Service;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class ExtensionConnectionProvider : IExtensionConnectionProvider
    {
        /// <summary>
        /// Every method here asks for this action event handler and also uses it as the id of the
        /// ActionConfig it builds. Each method sets its own OperationCode in the bag: 3, 0, 5, 2 or
        /// 1.
        /// </summary>
        private const string HypervisorCmdGeneratorGuid = "58646DFF-10A4-4144-A4EF-9F92EE484E25";

        public async Task ConnectAsync(ExtensionConnection connection)
        {
            // Any exception from the steps below is stored here and rethrown by the final await,
            // so the caller sees it as the task's failure.
            var snapDescriptionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                // If the handler returns another bag type, the `as` cast gives null, and the
                // exception from the next TrySetValue is caught below like any other.
                var action = InstructionFactory.CreateFactory().GetActionEventHandler(HypervisorCmdGeneratorGuid).CreateDefaultActionPropertyBag() as ActionPropertyBag;
                var token = connection.Id.ToString();
                action.TrySetValue("OperationCode", 3);
                action.TrySetValue("targetAgentGuid", token);

                // Short-circuit order means the user is prompted only when no password is stored.
                // A refused or failed prompt aborts with the account name in the message.
                if (!connection.Settings.IsPasswordSet && !connection.Settings.CompletePasswordFromUser())
                {
                    throw new ExtensionConnectionException($"Could not find suitable connection credentials for account {connection.Settings.User}", ExtensionErrorReason.ConnectionError);
                }
                // A password marked as set but empty is also rejected, with the shared Message
                // text.
                if (connection.Settings.IsPasswordSet && connection.Settings.Password == String.Empty)
                {
                    throw new ExtensionConnectionException(Message, ExtensionErrorReason.ConnectionError);
                }
                // The settings are updated before they are copied into the bag, so the action
                // carries the updated values.
                UpdateExtensionSettings(connection.Settings);
                action.TrySetValue("ConnectionSettings", connection.Settings as ExtensionSettings);
                var actionData = new ActionConfig(HypervisorCmdGeneratorGuid)
                {
                    PropertyBag = action
                };
                // Unlike DisconnectAsync, which calls CreateActionWithCurrentUser, this builds the
                // action through the factory with GetUser() and a null second argument.
                var hypConnectActionData = InstructionFactory.CreateFactory().CreateAction(actionData, null, GetUser());

                var actionContext = await StartActionAsync(hypConnectActionData);

                actionContext.OnActionStatusChanged(delegate (paAction paAction, DateTime dateTime) { });
            }
            catch (Exception ex)
            {
                snapDescriptionCompletion.TrySetException(ex);
            }

            await snapDescriptionCompletion.Task;
        }

        /// <summary>
        /// Uses operation code 0 and the connection's own settings. PrepareConnectionAsync runs
        /// outside the try, so its exceptions fail the task directly instead of going through the
        /// completion source.
        /// </summary>
        public async Task StartConnectAsyncTemp(ExtensionConnection connection)
        {
            await PrepareConnectionAsync(connection);
            var snapDescriptionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var action = InstructionFactory.CreateFactory().GetActionEventHandler(HypervisorCmdGeneratorGuid).CreateDefaultActionPropertyBag() as ActionPropertyBag;
                var token = connection.Id.ToString();
                action.TrySetValue("OperationCode", 0);
                action.TrySetValue("targetAgentGuid", token);

                // When CollectsInAgent is true, the credential lookup is skipped and no prompt
                // happens. Otherwise the same stored-then-prompt order as ConnectAsync applies.
                if (!connection.Settings.CollectsInAgent && !connection.Settings.IsPasswordSet && !connection.Settings.CompletePasswordFromUser())
                {
                    throw new ExtensionConnectionException($"Could not find suitable connection credentials for account {connection.Settings.User}", ExtensionErrorReason.ConnectionError);
                }
                // The permission check runs after credentials are resolved, so a user may be
                // prompted for a password and then refused.
                if (!HasCredentialsPermission(connection))
                {
                    throw new ExtensionConnectionException("Connection refused: You do not have permission to use the credentials for this connection. Please review the Security Policy and ensure the required 'Allow' permission is set.", ExtensionErrorReason.ConnectionError);
                }
                if (connection.Settings.IsPasswordSet && connection.Settings.Password == String.Empty)
                {
                    throw new ExtensionConnectionException(Message, ExtensionErrorReason.ConnectionError);
                }
                action.TrySetValue("ConnectionSettings", connection.Settings as ExtensionSettings);
                log.Debug($"Connecting to information source {token} ...");
                // The completion source is handed to StartAwaitableActionAsync along with the bag.
                // The final await returns only once that source holds a result or an exception.
                await StartAwaitableActionAsync(connection, snapDescriptionCompletion, action, true);
            }
            catch (Exception ex)
            {
                snapDescriptionCompletion.TrySetException(ex);
            }

            await snapDescriptionCompletion.Task;
        }

        /// <summary>
        /// Follows the same flow as the one-argument StartConnectAsyncTemp, but with operation code
        /// 5. Credentials come from the passed extensionSettings rather than connection.Settings,
        /// and there is no permission or empty-password check. Returns the ExtensionConnectionInfo
        /// placed on the completion source.
        /// </summary>
        public async Task<ExtensionConnectionInfo> StopConnectAsyncTemp(ExtensionConnection connection, ExtensionSettings extensionSettings)
        {
            await PrepareConnectionAsync(connection);
            var snapDescriptionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var action = InstructionFactory.CreateFactory().GetActionEventHandler(HypervisorCmdGeneratorGuid).CreateDefaultActionPropertyBag() as ActionPropertyBag;
                var token = connection.Id.ToString();
                action.TrySetValue("OperationCode", 5);
                action.TrySetValue("targetAgentGuid", token);

                if (!extensionSettings.CollectsInAgent && !extensionSettings.IsPasswordSet && !extensionSettings.CompletePasswordFromUser())
                {
                    throw new ExtensionConnectionException($"Could not find suitable connection credentials for account {extensionSettings.User}", ExtensionErrorReason.ConnectionError);
                }
                action.TrySetValue("ConnectionSettings", extensionSettings);

                // This StartAwaitableActionAsync overload also receives extensionSettings, unlike
                // the one the one-argument start uses.
                await StartAwaitableActionAsync(connection, extensionSettings, snapDescriptionCompletion, action, true);
            }
            catch (Exception ex)
            {
                snapDescriptionCompletion.TrySetException(ex);
            }

            return await snapDescriptionCompletion.Task;
        }


        /// <summary>
        /// Uses operation code 2 with explicit settings. Apart from that code, it matches
        /// StopConnectAsyncTemp step for step.
        /// </summary>
        public async Task<ExtensionConnectionInfo> StartConnectAsyncTemp(ExtensionConnection connection, ExtensionSettings extensionSettings)
        {
            await PrepareConnectionAsync(connection);
            var snapDescriptionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var action = InstructionFactory.CreateFactory().GetActionEventHandler(HypervisorCmdGeneratorGuid).CreateDefaultActionPropertyBag() as ActionPropertyBag;
                var token = connection.Id.ToString();
                action.TrySetValue("OperationCode", 2);
                action.TrySetValue("targetAgentGuid", token);

                if (!extensionSettings.CollectsInAgent && !extensionSettings.IsPasswordSet && !extensionSettings.CompletePasswordFromUser())
                {
                    throw new ExtensionConnectionException($"Could not find suitable connection credentials for account {extensionSettings.User}", ExtensionErrorReason.ConnectionError);
                }
                action.TrySetValue("ConnectionSettings", extensionSettings);

                await StartAwaitableActionAsync(connection, extensionSettings, snapDescriptionCompletion, action, true);
            }
            catch (Exception ex)
            {
                snapDescriptionCompletion.TrySetException(ex);
            }

            return await snapDescriptionCompletion.Task;
        }

        /// <summary>
        /// Sends a registration with an empty custom-field collection and StartMonitoring set to
        /// false.
        /// </summary>
        public async Task SendRegisterRequestAsync()
        {
            var request = new RegisterRequest();
            request.CustomFields = new CustomFieldsCollection();
            request.StartMonitoring = false;

            await RegisterAsync(request);
        }

        /// <summary>
        /// Sends operation code 1 without any credential check and waits up to 10 seconds for it. A
        /// timeout only logs a warning, and any exception is logged but never rethrown, so the
        /// returned task completes normally even when the disconnect fails.
        /// </summary>
        public async Task DisconnectAsync(ExtensionConnection connection)
        {
            try
            {
                var extensionSettings = connection.Settings;
                var action = InstructionFactory.CreateFactory().GetActionEventHandler(HypervisorCmdGeneratorGuid).CreateDefaultActionPropertyBag() as ActionPropertyBag;
                var token = connection.Id.ToString();
                action.TrySetValue("OperationCode", 1);
                action.TrySetValue("targetAgentGuid", token);
                action.TrySetValue("ConnectionSettings", extensionSettings as ExtensionSettings);
                var actionData = new ActionConfig(HypervisorCmdGeneratorGuid)
                {
                    PropertyBag = action
                };
                var actionConfig = CreateActionWithCurrentUser(actionData, null);

                log.Debug($"Disconnecting from information source {token} ...");

                var hypConnections = await StartActionAsync(actionConfig);


                log.Debug($"Waiting for completion of disconnect from information source {token} ...");
                if (WaitForCompletion(hypConnections, TimeSpan.FromSeconds(10)))
                {
                    log.Debug($"Completed disconnect from information source {token}");
                }
                else
                {
                    log.Warn($"Disconnect from information source {token} has timed out");
                }
            }
            catch (Exception e)
            {
                log.Error($"An error occurred while disconnecting hypervisor information source.", e);
            }
        }
    }
}
