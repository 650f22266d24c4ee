/*
 * Sends module configuration changes to a configuration service, wrapping each submission in audit
 * messages and lifecycle events. Both public entry points pass a lazy request builder and an
 * audit-details generator to SubmitChanges. SubmitChanges raises ApplyChangesStarted, gets an
 * audit logger, sends the initial audit message, calls the service with a ten-minute timeout and
 * raises ApplyChangesCompleted from a finally block. The service client factory and audit logger
 * factory are set by Activate and cleared by Deactivate, so submissions need an earlier Activate
 * call. When the initial audit fails in the foreground, ApplyChangesAuditFailed handlers decide
 * whether the submission may continue.
 */
namespace CalnoRix.ZalriVio.CoreAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using log4net;
    using Newtonsoft.Json.Schema;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Exceptions;
    using CalnoRix.Configuration.Services;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreAdapter.Auditing;
    using CalnoRix.ZalriVio.CoreAdapter.Data;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.CoreComponents.Auditing;
    using CalnoRix.ZalriVio.CoreComponents.Extensions;
    using CalnoRix.ZalriVio.Config.Interfaces;

    using global::ZalriVio.Auditing.Interfaces;
    using global::ZalriVio.Client.Base;
    using global::ZalriVio.Configuration.Client;
    using global::ZalriVio.Configuration.Contracts;
    using global::ZalriVio.ConfigurationModels.Abstractions;

    public partial class WriteCoreConfigurationClient : IWriteCoreConfigurationClient, IDeactivatable
    {
        /// <summary>
        /// Set by Activate and cleared by Deactivate, so it is null before activation and after
        /// deactivation; SubmitChanges dereferences it.
        /// </summary>
        private ICoreAuditLoggerFactory auditLoggerFactory;
        /// <summary>
        /// Set by Activate with a null check and cleared by Deactivate, which also disposes its
        /// service client.
        /// </summary>
        private IServiceClientFactory<IConfigurationServiceClient> configServiceClientFactory;
        private readonly IJsonSerializer jsonSerializer;
        private readonly IAuditDetailsProvider auditDetailsProvider;
        private readonly IChangesetChangesProvider changesetChangesProvider;

        /// <summary>
        /// Raised first in SubmitChanges, before audit details or the request are built; its
        /// TransactionId is copied into the completed event args.
        /// </summary>
        public event EventHandler<CommitingChangesEventArgs> ApplyChangesStarted;

        /// <summary>
        /// Raised only for foreground operations whose initial audit message failed; a handler sets
        /// Failure.IgnoreAuditFailure to true to let the submission go on.
        /// </summary>
        public event EventHandler<ApplyChangesAuditFailedEventArgs> ApplyChangesAuditFailed;

        /// <summary>
        /// Raised from SubmitChanges' finally block; its AuditFailures list is filled only when a
        /// CoreAuditException ends the submission.
        /// </summary>
        public event EventHandler<ApplyChangesCompletedEventArgs> ApplyChangesCompleted;

        public WriteCoreConfigurationClient(
            IJsonSerializer jsonSerializer,
            IAuditDetailsProvider auditDetailsProvider,
            IChangesetChangesProvider changesetChangesProvider)
        {
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            this.auditDetailsProvider = auditDetailsProvider ?? throw new ArgumentNullException(nameof(auditDetailsProvider));
            this.changesetChangesProvider = changesetChangesProvider ?? throw new ArgumentNullException(nameof(changesetChangesProvider));
        }

        /// <summary>
        /// Supplies the per-activation dependencies; unlike the service factory, the audit logger
        /// factory is stored without a null check.
        /// </summary>
        public void Activate(IServiceClientFactory<IConfigurationServiceClient> configServiceClientFactory, ICoreAuditLoggerFactory auditLoggerFactory)
        {
            this.configServiceClientFactory = configServiceClientFactory ?? throw new ArgumentNullException(nameof(configServiceClientFactory));
            this.auditLoggerFactory = auditLoggerFactory;
        }

        /// <summary>
        /// Bounds only the service call; the audit messages sent before and after it are not
        /// covered by this timeout.
        /// </summary>
        private static readonly TimeSpan ApplyChangesTimeout = TimeSpan.FromMinutes(10d);

        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.Configuration.Communicaton.WriteCoreConfigurationClient");
        
        /// <summary>
        /// Publish module data without audit details
        /// </summary>
        /// <param name="data">Module data to publish</param>
        /// <param name="configurationVersion">Configuration version</param>
        /// <param name="operationDescriptor">Determines whether the operation runs in the foreground or the background</param>
        public Task<ApplyChangesResponse> PublishComponentsState(
            ModuleUpdateRequestData data, int configurationVersion, ConfigurationItemIconType moduleIconType,
            OperationDescriptor operationDescriptor)
        {
            // The audit generator returns null, so the audit logger factory always receives null
            // details here, and the caller's module data is sent unchanged.
            return SubmitChanges(
                () => BuildInitialApplyChangesRequest(data, configurationVersion, operationDescriptor.TriggeredBy),
                () => null, data.ModuleName, moduleIconType, operationDescriptor);
        }

        /// <summary>
        /// Submit a models changeset
        /// </summary>
        /// <param name="data">Module name, icon, configuration version and changeset to apply</param>
        /// <param name="operationDescriptor">Determines whether the operation runs in the foreground or the background</param>
        public Task<ApplyChangesResponse> ApplyChanges<TModel>(ApplyChangesData<TModel> data, OperationDescriptor operationDescriptor) where TModel
            : class, ICoreKeyedModel
        {
            // Foreground operations are always audited, and background ones only when TriggeredBy
            // is non-empty; for example, a background operation with TriggeredBy null or "" passes
            // null audit details.
            var shouldLogAudit = operationDescriptor.OperationType == OperationType.ForegroundOperation;
            shouldLogAudit = shouldLogAudit || (operationDescriptor.OperationType == OperationType.BackgroundOperation
                                                && !string.IsNullOrEmpty(operationDescriptor.TriggeredBy));

            return SubmitChanges(
                () => BuildInitialApplyChangesRequest(data, operationDescriptor.TriggeredBy),
                () =>
                {
                    // If building audit details fails, the error is logged and null is returned,
                    // so the changes are still submitted.
                    try
                    {
                        return shouldLogAudit ? auditDetailsProvider.GetAuditDetails(data.ModuleName, data.Changeset) : null;
                    }

                    catch (Exception e)
                    {
                        Log.Error("Error during building auditDetails", e);
                        return null;
                    }
                }, data.ModuleName, data.ModuleIconType, operationDescriptor);
        }

        private async Task<ApplyChangesResponse> SubmitChanges(
            Func<ApplyChangesRequest> requestGenerator,
            Func<IReadOnlyCollection<UpdateAuditDetails>> auditingResultsGenerator,
            string moduleName, ConfigurationItemIconType moduleIconType, OperationDescriptor operationDescriptor)
        {
            ApplyChangesResponse applyChangesResponse;

            // A fresh correlation id for the logs and the service call; it is separate from the
            // event args' TransactionId.
            var txId = Guid.NewGuid();
            Log.Debug($"event_name=EnterToApplyChange module_name={moduleName} correlation_id={txId}");

            var isBackgroundOperation = operationDescriptor.OperationType == OperationType.BackgroundOperation;
            // Background operations mark the started event with AsyncOptions.ContinueAsyncWork;
            // foreground ones use the default options.
            var commitingChangesEventArgs = isBackgroundOperation
                    ? new CommitingChangesEventArgs(AsyncOptions.ContinueAsyncWork)
                    : new CommitingChangesEventArgs();

            // Created before the try so the finally block can raise the completed event with the
            // same TransactionId wherever a failure happens.
            var completedEventArgs = new ApplyChangesCompletedEventArgs { TransactionId = commitingChangesEventArgs.TransactionId };

            // A stub starts in place so the generic catch can call LogErrorMessage even when the
            // failure comes before the factory returns a real logger.
            ICoreAuditLogger auditLogger = new StubAuditLogger();

            try
            {
                ApplyChangesStarted?.Invoke(this, commitingChangesEventArgs);

                // Audit details are built after the started event, and the request is built only
                // after the initial audit message is accepted, so a blocked audit never serializes
                // the changeset.
                var auditDetails = auditingResultsGenerator();
                auditLogger = auditLoggerFactory.GetAuditLogger(auditDetails);

                await SendInitialAuditMessageAsync(auditLogger, moduleName, moduleIconType, operationDescriptor).ConfigureAwait(false);

                var applyChangesRequest = requestGenerator();

                // The token source is disposed when the call returns, and its timer starts at
                // creation, just before the call.
                using (var initialTimeout = new CancellationTokenSource(ApplyChangesTimeout))
                {
                    Log.Debug($"event_name=ApplyingChanges module_name={moduleName} correlation_id={txId}");

                    var serviceResponse = await configServiceClientFactory.GetServiceClient()
                            .ApplyChanges(applyChangesRequest, txId, initialTimeout.Token).ConfigureAwait(false);

                    // Only the response payload is kept; it is returned after the completion audit
                    // message.
                    applyChangesResponse = serviceResponse.Data;
                    Log.Debug($"event_name=AppliedChanges module_name={moduleName} correlation_id={txId}");
                }
            }
            catch (CoreAuditException ae)
            {
                Log.Error($"event_name=ApplyChangesFailedDueToAuditException module_name={moduleName}", ae);

                // IgnoreAuditFailure becomes false when a handler answered the audit failure event
                // and null when none did; this path sends no error audit message.
                completedEventArgs.AuditFailures = new List<CoreAuditFailure>
                {
                    new CoreAuditFailure
                    {
                        ModuleName = moduleName,
                        ModuleIcon = moduleIconType,
                        Description = ae.Message,
                        IgnoreAuditFailure = ae.HasFailureHandled ? (bool?)false : null
                    }
                };

                // A bare rethrow keeps the original stack trace; the finally block still raises
                // the completed event first.
                throw;
            }
            catch (Exception e)
            {
                Log.Error($"event_name=ApplyChangesFailedDueToGenericException module_name={moduleName} " +
                         $"correlation_id={txId}", e);

                // The error audit message goes through whichever logger is current, the stub if
                // the real one was never obtained.
                await auditLogger.LogErrorMessage().ConfigureAwait(false);

                throw;
            }
            finally
            {
                Log.Debug("event_name=ApplyChangesCompleted");
                // Runs on success and on both failure paths.
                ApplyChangesCompleted?.Invoke(this, completedEventArgs);
            }

            // The completion audit message is sent only on success, after the completed event has
            // been raised.
            Log.Debug($"event_name=SendingAuditCompleteMessage module_name={moduleName}");
            await auditLogger.LogCompletedMessage().ConfigureAwait(false);

            return applyChangesResponse;
        }

        private async Task SendInitialAuditMessageAsync(ICoreAuditLogger auditLogger, string moduleName, ConfigurationItemIconType moduleIconType,
                                                        OperationDescriptor operationDescriptor)
        {
            Log.Debug("event_name=SendingInitialAuditMessage module_name=" + moduleName);

            // LogInitialMessage reports success as a bool rather than by throwing.
            if (await auditLogger.LogInitialMessage(operationDescriptor.IsBackgroundOperation, operationDescriptor.TriggeredBy)
                                 .ConfigureAwait(false))
            {
                Log.Debug("event_name=SentInitialAuditMessage module_name=" + moduleName);
                return;
            }

            Log.Warn("event_name=SendInitialAuditMessageFailed module_name=" + moduleName);

            // Background operations continue after a failed initial audit without raising
            // ApplyChangesAuditFailed.
            if (operationDescriptor.IsBackgroundOperation)
            {
                return;
            }

            var failureEventArgs = new ApplyChangesAuditFailedEventArgs
            {
                Failure = new CoreAuditFailure
                {
                    ModuleName = moduleName,
                    ModuleIcon = moduleIconType
                }
            };

            ApplyChangesAuditFailed?.Invoke(this, failureEventArgs);

            // Compared with true because the flag is nullable; null (no handler answered) and
            // false both stop the submission.
            if (failureEventArgs.Failure.IgnoreAuditFailure == true)
            {
                Log.Info("event_name=CanContinueAfterFailedAudit module_name=" + moduleName);
                return;
            }

            Log.Info("event_name=CanNotContinueAfterFailedAudit module_name=" + moduleName);
            // HasFailureHandled records whether a handler set any value; a handler that set false
            // gives true, and no handler gives false, which later maps to null in the completed
            // event's failure.
            throw new CoreAuditException { HasFailureHandled = failureEventArgs.Failure.IgnoreAuditFailure.HasValue };
        }

        private ApplyChangesRequest BuildInitialApplyChangesRequest<TModel>(ApplyChangesData<TModel> data, string triggeredBy)
            where TModel : class, ICoreKeyedModel
        {
            // Added and modified models are wrapped with false and deleted ones with true; both
            // Union calls drop duplicates under default equality. For example Added {A}, Updated
            // {(B, B2)}, Deleted {C} gives A(false), B2(false), C(true).
            var wrappedModels = data.Changeset.Added.Union(data.Changeset.Updated.Select(i => i.Modified))
                                    .Select(m => m.Wrap(false))
                                    .Union(data.Changeset.Deleted.Select(m => m.Wrap(true)));

            return new ApplyChangesRequest
            {
                ModuleUpdate = new ModuleUpdateRequestData
                {
                    ModuleName = data.ModuleName,
                    UpdatedObjects = wrappedModels.Select(MapComponentToObjectData).ToList()
                },
                ConfigurationVersion = data.ConfigurationVersion,
                TriggeredBy = triggeredBy
            };
        }

        /// <summary>
        /// Wraps already-built module data with no changes, for PublishComponentsState.
        /// </summary>
        private static ApplyChangesRequest BuildInitialApplyChangesRequest(
            ModuleUpdateRequestData data, int configurationVersion, string triggeredBy)
        {
            return new ApplyChangesRequest
            {
                ModuleUpdate = data,
                ConfigurationVersion = configurationVersion,
                TriggeredBy = triggeredBy
            };
        }

        /// <summary>
        /// Maps a client exception to a user-facing message: unavailable first, then 400 and 401,
        /// with every other status falling to the generic server-error message.
        /// </summary>
        private static ConfigurationServiceRequestException HandleBaseProtobufClientException(BaseProtobufClientException e)
        {
            if (IsTemporaryUnavailableError(e))
            {
                return new ConfigurationServiceRequestException("Service is temporarily unavailable, please check again in a few minutes", e);
            }

            switch (e?.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    return new ConfigurationServiceRequestException("Client has sent a bad request, which can't be processed", e);

                case System.Net.HttpStatusCode.Unauthorized:
                    return new ConfigurationServiceRequestException("User is not authorized to perform this action", e);

                default:
                    return new ConfigurationServiceRequestException("Server has reported an error while processing the request. If this issue persists, please contact support", e);
            }
        }

        private static bool IsTemporaryUnavailableError(BaseProtobufClientException e)
        {
            // Also true when e is null or carries no status, since e?.StatusCode is null then; 404
            // and 408 count as temporary too.
            return e?.StatusCode == null || e.StatusCode == System.Net.HttpStatusCode.NotFound ||
                   e.StatusCode == System.Net.HttpStatusCode.RequestTimeout;
        }

        /// <summary>
        /// After this call the factories are null, so Activate must run again before further
        /// submissions.
        /// </summary>
        public void Deactivate()
        {
            auditLoggerFactory = null;
            configServiceClientFactory?.DisposeServiceClient();
            configServiceClientFactory = null;
        }

        /// <summary>
        /// Serializes only the wrapped model; the deletion flag comes from the wrapper and is not
        /// part of the JSON.
        /// </summary>
        private ObjectData MapComponentToObjectData<TModel>(ModelWrapper<TModel> component)
            where TModel : class, ICoreKeyedModel
        {
            return new ObjectData
            {
                ObjectJson = jsonSerializer.SerializeToJson(component.Model),
                IsDeleted = component.IsDeleted
            };
        }
    }
}
