/*
 * Sends configuration changes to the service and audits them. ApplyChanges classifies the
 * operation as foreground or background. It then hands two deferred builders, one for the request
 * and one for the audit details, to ApplyChangesCore. The core raises CommitingChanges, computes
 * the audit details, gets an audit logger and sends the initial audit message. Only then does it
 * build and send the request. ApplyChangesCompleted fires on every outcome. A failed initial audit
 * on a foreground operation can stop the update, unless an ApplyChangesAuditFailed subscriber
 * chooses to ignore it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreAdapter.Auditing;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Incidents.Model;
using ApplyChangesRequest = global::ZalriVio.Configuration.Contracts.ApplyChangesRequest;
using ApplyChangesResponse = global::ZalriVio.Configuration.Contracts.ApplyChangesResponse;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public partial class WriteCoreConfigurationClient : IWriteCoreConfigurationClient
    {
        public async Task<ApplyChangesResponse> ApplyChanges<TModel>(UpdateData<TModel> updateData, UpdateOperationContext operationContext)
            where TModel : class, ICoreKeyedModel
        {
            // An operation is foreground when it is marked so, or when its type is Unknown and
            // TriggeredBy is not empty. For example, Unknown with TriggeredBy "x" counts as
            // foreground, while Unknown with an empty TriggeredBy counts as background.
            var isForegroundOperation = operationContext.OperationType == OperationType.ForegroundOperation || (operationContext.OperationType == OperationType.Unknown && !string.IsNullOrEmpty(operationContext.TriggeredBy));

            // Both local functions are passed as delegates. This delays them until
            // ApplyChangesCore's try block, after the CommitingChanges event, so any exception
            // from building the request goes through the core's catch handlers.
            return await ApplyChangesCore(BuildApplyChangesRequest, GetAuditDetails, updateData.ModuleName, updateData.ModuleIconType, operationContext);

            ApplyChangesRequest BuildApplyChangesRequest()
            {
                return CreateApplyChangesRequest(updateData, operationContext.TriggeredBy);
            }

            IReadOnlyCollection<UpdateAuditDetails> GetAuditDetails()
            {
                try
                {
                    return isForegroundOperation
                               ? _jsonComparer.GetAuditDetails(updateData.ModuleName, updateData.Changeset) // Foreground is audited before the update is sent to the backend.
                               : null; // Background is audited after LS approval confirmation processed.
                }
                catch(Exception ex)
                {
                    // A failure in the comparer is logged and treated as having no audit details,
                    // so the update still goes ahead.
                    Log.Error("Error during building auditDetails", ex);
                    return null;
                }
            }
        }

        private async Task<ApplyChangesResponse> ApplyChangesCore(Func<ApplyChangesRequest> buildApplyChangesRequest, Func<IReadOnlyCollection<UpdateAuditDetails>> getAuditDetails, string moduleName, ModuleIcon moduleIconType, UpdateOperationContext operationContext)
        {
            var correlationId = Guid.NewGuid();
            Log.Debug($"event_name=EnterToApplyChange module_name={moduleName} correlation_id={correlationId}");
            // Unknown operations get event args that ask for WaitForCompletion. The completed args
            // below reuse the same TransactionId, so listeners can pair the two events.
            var commitingChangesEventArgs = operationContext.OperationType == OperationType.Unknown ? new CommitingChangesEventArgs(AsyncOptions.WaitForCompletion) : new CommitingChangesEventArgs();

            var applyChangesCompletedEventArgs = new ApplyChangesCompletedEventArgs { TransactionId = commitingChangesEventArgs.TransactionId };
            // The stub stays in place until the factory returns a real logger. This lets the
            // generic catch send an error message even when the failure happens earlier.
            IAuditLogger auditLogger = new StubAuditLogger();
            ApplyChangesResponse applyChangesResponse = null;

            try
            {
                // Because this event is raised inside the try block, ApplyChangesCompleted still
                // fires if a handler throws.
                CommitingChanges?.Invoke(this, commitingChangesEventArgs);

                var auditDetails = getAuditDetails();

                auditLogger = _auditLoggerFactory.GetAuditLogger(auditDetails);
                await InitializingChanges(auditLogger, moduleName, moduleIconType, operationContext).ConfigureAwait(false);

                var request = buildApplyChangesRequest();

                using var timeout = new CancellationTokenSource(ApplyChangesRequestTimeoutInMilliseconds);
                Log.Debug($"event_name=ApplyingChanges module_name={moduleName} correlation_id={correlationId}");
                var response = await _configServiceClientFactory.GetServiceClient().ApplyChanges(request, correlationId, timeout.Token).ConfigureAwait(false);
                // The result can be null if the service response has no data.
                applyChangesResponse = response.Data;

                Log.Debug($"event_name=AppliedChanges module_name={moduleName} correlation_id={correlationId}");
            }
            catch (CoreAuditException ex)
            {
                Log.Error($"event_name=ApplyChangesFailedDueToAuditException module_name={moduleName}", ex);
                // The audit failure is recorded here, before the finally block raises
                // ApplyChangesCompleted, so listeners see it. No error audit message is sent on
                // this path.
                applyChangesCompletedEventArgs.AuditFailures = new List<CoreAuditFailure>
                {
                    new CoreAuditFailure
                    {
                        ModuleName = moduleName, ModuleIcon = moduleIconType, Description = ex.Message,
                        IgnoreAuditFailure = ex.HasFailureHandled ? false : null
                    }
                };
                throw;
            }
            catch (Exception ex)
            {
                Log.Error($"event_name=ApplyChangesFailedDueToGenericException module_name={moduleName} correlation_id={correlationId}", ex);
                // Generic failures send an error audit message through whichever logger exists at
                // that point, then rethrow with the original stack.
                await auditLogger.LogErrorMessage().ConfigureAwait(false);

                throw;
            }
            finally
            {
                Log.Debug("event_name=ApplyChangesCompleted");
                // This event fires on success and on both failure paths.
                ApplyChangesCompleted?.Invoke(this, applyChangesCompletedEventArgs);
            }

            Log.Debug($"event_name=SendingAuditCompleteMessage module_name={moduleName}");
            // The completed audit message is sent only after success, and after
            // ApplyChangesCompleted has fired.
            await auditLogger.LogCompletedMessage().ConfigureAwait(false);

            return applyChangesResponse;
        }

        /// <summary>
        /// Sends the initial audit message. A failure stops the update only for foreground
        /// operations.
        /// </summary>
        private async Task InitializingChanges(IAuditLogger auditLogger, string moduleName, ModuleIcon moduleIcon, UpdateOperationContext operationContext)
        {
            Log.Debug($"event_name=SendingInitialAuditMessage module_name={moduleName}");
            var sentStartingMessage = await auditLogger.LogInitialMessage(operationContext.IsBackgroundOperation, operationContext.TriggeredBy).ConfigureAwait(false);
            if (sentStartingMessage)
            {
                Log.Debug($"event_name=SentInitialAuditMessage module_name={moduleName}");
                return;
            }

            Log.Warn($"event_name=SendInitialAuditMessageFailed module_name={moduleName}");

            // For background operations, a failed initial message is only logged as a warning.
            if (operationContext.IsBackgroundOperation)
                return;

            var applyChangesAuditFailedEventArgs = new ApplyChangesAuditFailedEventArgs { Failure = new CoreAuditFailure { ModuleName = moduleName, ModuleIcon = moduleIcon } };
            // A subscriber can set Failure.IgnoreAuditFailure. If it is true, the update
            // continues.
            ApplyChangesAuditFailed?.Invoke(this, applyChangesAuditFailedEventArgs);
            if (applyChangesAuditFailedEventArgs.Failure.IgnoreAuditFailure.GetValueOrDefault())
            {
                Log.Info($"event_name=CanContinueAfterFailedAudit module_name={moduleName}");
                return;
            }

            Log.Info($"event_name=CanNotContinueAfterFailedAudit module_name={moduleName}");
            // When the value is false or was never set, the update is aborted. HasFailureHandled
            // records whether a subscriber gave an answer. For example, if a handler sets false,
            // HasFailureHandled is true and ApplyChangesCore reports false. With no handler,
            // HasFailureHandled is false and it reports null.
            throw new CoreAuditException { HasFailureHandled = applyChangesAuditFailedEventArgs.Failure.IgnoreAuditFailure.HasValue };
        }
    }
}
