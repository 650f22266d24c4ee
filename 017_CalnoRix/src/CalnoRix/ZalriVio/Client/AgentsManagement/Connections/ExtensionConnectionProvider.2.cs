/*
 * Sends management commands to an extension agent. Each command is a property bag for one fixed
 * action handler that holds an operation code, the target agent id and the connection settings,
 * and the action is then started on the agent or on the connection. The connect, read-schema,
 * untrusted and pre-collected operations each create a TaskCompletionSource and hand it to
 * UpdateActionStatus through the action's status-change callback. Each then awaits that source, so
 * the public task ends only when the callback or a caught exception sets it. Disconnect instead
 * waits a bounded time and logs the result, and registration just sends a register request.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Server;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interaction;
using CalnoRix.ZalriVio.Client.Legacy;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Logging;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class ExtensionConnectionProvider : IExtensionConnectionProvider
    {
        /// <summary>
        /// This path does not call PrepareConnectionAsync and starts the action inline rather than
        /// through InvokeAction. Its completion source goes to the shorter UpdateActionStatus
        /// overload, which gets no property bag and no completeOnConnected flag.
        /// </summary>
        public async Task SetConnectionSettingsToPreCollected(ExtensionAgent extension, string operationDescription)
        {
            // Created before the try so the catch can fault it; awaiting its task at the end then
            // rethrows the setup error to the caller.
            var connectionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var config = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25")
                    .CreateDefaultActionPropertyBag();

                var extAgentGuid = extension.Connection.Id.ToString();

                config.TrySetValue("OperationCode", (int)VmwareTracingManageAgentCommand.SetPreCollectedConnectionSettings);
                config.TrySetValue("targetAgentGuid", extAgentGuid);

                // Password completion runs here whatever CollectsInAgent says, and the emptiness
                // check comes after it so a password filled in by completion counts; either call
                // throws into the catch below.
                CredentialsHelper.CompletePasswordOrThrow(extension.Settings);
                CredentialsHelper.EnsurePasswordNotEmptyOrThrow(extension.Settings, operationDescription);

                // The schema step runs before the settings are stored in the bag, so the bag is
                // given the settings after that step.
                SetConnectionSettingsSchema(extension.Settings);

                config.TrySetValue("ConnectionSettings", extension.Settings);

                var actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25") {PropertyBag = config};

                var action = InstructionFactory.CreateFactory().CreateAction(actionConfig, null, GetUser(), "Console");
                var invocationContext = await extension.StartActionAsync(action);
                // Only the subscription happens here; the completion source is left for
                // UpdateActionStatus to set when the action's status changes.
                invocationContext.OnActionStatusChanged((changedAction, time) =>
                    UpdateActionStatus(changedAction, time, extension, connectionCompletion));
            }
            catch (Exception e)
            {
                connectionCompletion.TrySetException(e);
            }

            // Holds this method until the completion source is set, either by the status callback
            // or by the catch above, which makes a setup exception surface here.
            await connectionCompletion.Task;
        }

        /// <summary>
        /// Works on a bare connection with explicit settings rather than an ExtensionAgent, and
        /// returns whatever ExtensionConnectionInfo the status callback puts into the completion
        /// source.
        /// </summary>
        public async Task<ExtensionConnectionInfo> SetConnectionSettingsToUntrusted(AgentConnection connection, ExtensionSetting settings)
        {
            // Preparation runs outside the try, so a failure here propagates directly instead of
            // through the completion source.
            await PrepareConnectionAsync(connection);

            var connectionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var config = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25")
                    .CreateDefaultActionPropertyBag();

                var extAgentGuid = connection.Id.ToString();

                config.TrySetValue("OperationCode", (int)VmwareTracingManageAgentCommand.SetUntrustedConnectionSettings);
                config.TrySetValue("targetAgentGuid", extAgentGuid);

                // When the agent collects data itself, the client-side password completion is
                // skipped.
                if (!settings.CollectsInAgent)
                    CredentialsHelper.CompletePasswordOrThrow(settings);

                config.TrySetValue("ConnectionSettings", settings);

                // Awaiting InvokeAction covers only starting the action and subscribing; the
                // result arrives later through connectionCompletion.
                await InvokeAction(connection, settings, connectionCompletion, config, true);
            }
            catch (Exception e)
            {
                connectionCompletion.TrySetException(e);
            }

            return await connectionCompletion.Task;
        }

        public async Task InvokeConnectAndWaitForCompletion(ExtensionAgent extension, string operationDescription)
        {
            // As on the other prepared paths, a failure here escapes before any completion source
            // exists.
            await PrepareConnectionAsync(extension.Connection);

            var connectionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var config = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25")
                    .CreateDefaultActionPropertyBag();

                //Connection info agent guid. (Joins maintenance extension with discovery).
                var extAgentGuid = extension.Connection.Id.ToString();

                config.TrySetValue("OperationCode", (int)VmwareTracingManageAgentCommand.Connect); // Connect (0) Operation Code
                config.TrySetValue("targetAgentGuid", extAgentGuid);

                if (!extension.Settings.CollectsInAgent)
                    CredentialsHelper.CompletePasswordOrThrow(extension.Settings);

                // Resolve endpoints if service discovery is configured
                resolveExtensionSettingsIfServiceDiscoverSetAndEnabled(extension);

                // Checked only after service-discovery resolution, so it applies to the settings
                // as resolution left them; it runs even when CollectsInAgent skipped password
                // completion.
                CredentialsHelper.EnsurePasswordNotEmptyOrThrow(extension.Settings, operationDescription);

                config.TrySetValue("ConnectionSettings", extension.Settings);

                log.Debug($"Connecting to information source {extAgentGuid} ...");

                await InvokeAction(extension, connectionCompletion, config, true);
            }
            catch (Exception e)
            {
                connectionCompletion.TrySetException(e);
            }

            // Waits for the completion but discards the ExtensionConnectionInfo it carries.
            await connectionCompletion.Task;
        }

        /// <summary>
        /// Best effort: no completion source is used, and every exception, including one from
        /// starting the action, is logged and swallowed rather than rethrown.
        /// </summary>
        public async Task DisconnectSettings(ExtensionAgent extension)
        {
            try
            {
                var config = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25")
                    .CreateDefaultActionPropertyBag();

                //Connection info agent guid. (Joins maintenance extension with discovery).
                var extAgentGuid = extension.Connection.Id.ToString();

                config.TrySetValue("OperationCode", (int)VmwareTracingManageAgentCommand.Disconnect); // Disconnect (1) Operation Code
                config.TrySetValue("targetAgentGuid", extAgentGuid);
                // Disconnect sends the settings as they are, with no password completion or
                // emptiness check.
                config.TrySetValue("ConnectionSettings", extension.Settings);

                var actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25") {PropertyBag = config};

                                    // This operation creates its action through
                                    // CreateActionWithCurrentUser rather than through the factory
                                    // call with GetUser.
                                    var action = CreateActionWithCurrentUser(actionConfig);
                log.Debug($"Disconnecting from information source {extAgentGuid} ...");
                var invocationContext = await extension.StartActionAsync(action);
                log.Debug($"Waiting for completion of disconnect from information source {extAgentGuid} ...");
                // The wait is capped at 10 seconds; a timeout gives false and only a warning, so
                // the caller returns normally either way.
                var isComplete = WaitForActionToComplete(invocationContext, TimeSpan.FromSeconds(10));

                if (isComplete)
                    log.Debug($"Completed disconnect from information source {extAgentGuid}");
                else
                    log.Warn($"Disconnect from information source {extAgentGuid} has timed out");
            }
            catch (Exception e)
            {
                log.Error("An error occurred while disconnecting hypervisor information source.", e);
            }
        }

        /// <summary>
        /// Same flow as SetConnectionSettingsToUntrusted but with the GetServiceOpsSchema operation
        /// code; the returned info is whatever the status callback sets.
        /// </summary>
        public async Task<ExtensionConnectionInfo> ReadExtensionSettings(AgentConnection connection, ExtensionSetting settings)
        {
            await PrepareConnectionAsync(connection);

            var connectionCompletion = new TaskCompletionSource<ExtensionConnectionInfo>();

            try
            {
                var config = InstructionFactory.CreateFactory().GetActionEventHandler("58646DFF-10A4-4144-A4EF-9F92EE484E25")
                    .CreateDefaultActionPropertyBag();

                //Connection info agent guid. (Joins maintenance extension with discovery).
                var extAgentGuid = connection.Id.ToString();

                config.TrySetValue("OperationCode", (int)VmwareTracingManageAgentCommand.GetServiceOpsSchema);
                config.TrySetValue("targetAgentGuid", extAgentGuid);

                if (!settings.CollectsInAgent)
                    CredentialsHelper.CompletePasswordOrThrow(settings);

                config.TrySetValue("ConnectionSettings", settings);

                await InvokeAction(connection, settings, connectionCompletion, config, true);
            }
            catch (Exception e)
            {
                connectionCompletion.TrySetException(e);
            }

            return await connectionCompletion.Task;
        }

        public async Task RegisterExtension(ExtensionAgent extension)
        {
            // Registers with an empty custom-fields collection and with monitoring left off.
            var request = new RegisterRequest
            {
                CustomFields = new CustomFieldsCollection(),
                StartMonitoring = false
            };

            await extension.RegisterAsync(request);
        }

        /// <summary>
        /// Shared start-and-subscribe step for an ExtensionAgent. The config and
        /// completeOnConnected are forwarded to UpdateActionStatus with the completion source,
        /// which is never set in this method.
        /// </summary>
        private async Task InvokeAction(ExtensionAgent extension, TaskCompletionSource<ExtensionConnectionInfo> connectionCompletion,
            ActionPropertyBag config, bool completeOnConnected)
        {
            var actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25") {PropertyBag = config};

            var action = InstructionFactory.CreateFactory().CreateAction(actionConfig, null, GetUser(), "Console");
            var invocationContext = await extension.StartActionAsync(action);
            invocationContext.OnActionStatusChanged((changedAction, time) =>
                UpdateActionStatus(changedAction, time, extension, connectionCompletion, config, completeOnConnected));
        }

        /// <summary>
        /// Counterpart for a bare connection: the action starts on the AgentConnection, and the
        /// settings are forwarded to the callback because there is no ExtensionAgent to carry them.
        /// </summary>
        private async Task InvokeAction(AgentConnection connection, ExtensionSetting settings,
            TaskCompletionSource<ExtensionConnectionInfo> connectionCompletion, ActionPropertyBag config, bool completeOnConnected)
        {
            var actionConfig = new ActionConfig("58646DFF-10A4-4144-A4EF-9F92EE484E25") {PropertyBag = config};

            var action = InstructionFactory.CreateFactory().CreateAction(actionConfig, null, GetUser(), "Console");
            var invocationContext = await connection.StartActionAsync(action);
            invocationContext.OnActionStatusChanged((changedAction, time) =>
                UpdateActionStatus(changedAction, time, connection, settings, connectionCompletion, config, completeOnConnected));
        }
    }
}
