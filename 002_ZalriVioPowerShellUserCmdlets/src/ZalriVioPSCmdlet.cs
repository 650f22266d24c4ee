/*
 * Base class for the cmdlets. It opens WCF channels to the monitor's services, runs batched
 * configuration changes, and turns service failures into PowerShell terminating errors. Read-only
 * cmdlets call InvokeServiceMethod with a lambda. The overload for the matching service interface
 * picks that service's proxy and hands off to the ClientBase overload, which creates the channel,
 * runs the lambda and disposes the channel. Cmdlets that make changes call RunCommand, which
 * either appends to the caller's BatchUpdate or builds a new one, runs it through ExecuteBatch,
 * and reports the outcome.
 */
using System;
using System.ServiceModel;
using System.Linq;
using System.Management.Automation;
using System.Collections.Generic;

using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Services.Proxies;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.Common.Enums;
using System.Threading;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    public abstract class ZalriVioPSCmdlet : PSCmdlet
    {
        /// <summary>
        /// Set by CallConfigurationService just before the delegate runs, so the delegate reaches
        /// the new channel through this field. It holds whichever channel was created last.
        /// </summary>
        protected IConfigurationService configurationService;

        /// <summary>
        /// The default does nothing. RunCommand and HandleResponse call it only after success.
        /// </summary>
        protected virtual void WriteSuccessMessage() { }

        /// <summary>
        /// Takes no arguments, so a method passed in this form reads configurationService to make
        /// its call.
        /// </summary>
        protected delegate ConfigurationResponse ConfigurationServiceMethod();

        protected ConfigurationResponse CallConfigurationService(ConfigurationServiceMethod configurationServiceMethod)
        {
            WriteDebug("Enter CallConfigurationService()");
            try
            {
                // The proxy is reached through its static Instance, and a new channel is created
                // from its factory on each call.
                var channelFactory = ConfigurationServiceProxy.Instance.ChannelFactory;
                WriteDebug("Before channelFactory.CreateChannel()");
                configurationService = channelFactory.CreateChannel();

                WriteDebug("After channelFactory.CreateChannel()");

                WriteDebug("Returing with configurationServiceMethod()");

                return configurationServiceMethod();
            }
            catch (EndpointNotFoundException ex)
            {
                WriteDebug("Failed to call the Configuration Service: " + ex.Message);

                // An unreachable endpoint is reported with a fixed restart message instead of the
                // WCF message, which goes only to the debug stream.
                var errorRecord = new ErrorRecord(new Exception(@"ZalriVio Monitor is not running properly. Please restart the ZalriVio Monitor service"), ConfigurationErrorCodes.SYSTEM_ERROR.ToString(), ErrorCategory.InvalidArgument, null);
                // ThrowTerminatingError throws, so the return below never runs; it is there only
                // to satisfy the method's return type.
                ThrowTerminatingError(errorRecord);

                return null;
            }
            catch (Exception ex)
            {
                WriteDebug("Failed to call the Configuration Service: " + ex.Message);
                // Any other failure keeps the original exception inside the error record and is
                // tagged SYSTEM_ERROR.
                var errorRecord = new ErrorRecord(ex, ConfigurationErrorCodes.SYSTEM_ERROR.ToString(), ErrorCategory.InvalidArgument, null);
                ThrowTerminatingError(errorRecord);

                return null;
            }
        }

        /// <summary>
        /// Sends a batch and returns its result. WaitForComputerUpdate is copied onto the request
        /// before it is sent. The WasExecuted check runs inside the service lambda, so a second run
        /// throws there, InvokeServiceMethod turns that into a terminating SYSTEM_ERROR, and
        /// ApplyResult is not reached.
        /// </summary>
        protected BatchResult ExecuteBatch(BatchUpdate b, bool waitForComputerUpdate = false)
        {
            var request = b.GetRequest();
            request.WaitForComputerUpdate = waitForComputerUpdate;

            BatchResult batchResult = null;

            InvokeServiceMethod(svc =>
            {
                if (b.WasExecuted)
                {
                    throw new Exception("Same batch cannot be executed more than once.");
                }

                // The flag is set before the call, so a batch whose call throws is still marked as
                // executed and cannot be run again.
                b.WasExecuted = true;
                batchResult = svc.ChangeConfiguration(request);
            });

            // Passes the result into the batch object. This line is reached only when the call did
            // not end in a terminating error.
            b.ApplyResult(batchResult);

            return batchResult;
        }

        /// <summary>
        /// Runs one operation: operationFactory appends it to a ChangeConfigurationRequest. The
        /// prompt and message arguments only matter when no batch is given, because only then is
        /// anything sent.
        /// </summary>
        protected void RunCommand(BatchUpdate b, Action<ChangeConfigurationRequest> operationFactory, bool prompt = false, string message = null)
        {
            if (b != null)
            {
                // Adding operation to the existent batch
                var request = b.GetRequest();

                // Nothing is sent, prompted or reported here; running the batch is left to whoever
                // holds it.
                operationFactory(request);
            }
            else
            {
                // Creating new batch
                if (prompt && !ShouldContinue(message, "Warning!"))
                {
                    return;
                }

                b = new BatchUpdate();
                var request = b.GetRequest();

                operationFactory(request);
                var batchResult = ExecuteBatch(b);

                // When the whole batch fails, its own error code is cast to
                // ConfigurationErrorCodes and used with category NotSpecified, instead of the
                // mapping in CreateErrorRecord.
                if (!batchResult.IsSuccess)
                {
                    var exception = new Exception(batchResult.ErrorDescription);
                    var errorRecord = new ErrorRecord(exception, ((ConfigurationErrorCodes)batchResult.ErrorCode).ToString(),
                        ErrorCategory.NotSpecified, null);
                    ThrowTerminatingError(errorRecord);
                }

                // Items.Count() counts every item, failed ones included. With zero items, neither
                // a success message nor an error is written. For example, three items with one
                // failure give counts of 3 and 1, and the failed item's code becomes the
                // terminating error.
                var successCount = batchResult.Items.Count();
                var failedCount = batchResult.Items.Where(i => !i.IsSuccess).Count();

                if (successCount > 0)
                {
                    if (failedCount == 0)
                    {
                        WriteSuccessMessage();
                    }
                    else
                    {
                        // Only the first failed item is reported; any later failures do not appear
                        // in the error.
                        var failedResult = batchResult.Items.Where(i => !i.IsSuccess).FirstOrDefault(); 
                        var errorCode = (ConfigurationErrorCodes) failedResult.ErrorCode;
                        WriteDebug("configurationResponse.ErrorCode=" + errorCode);
                        WriteDebug("configurationResponse.ErrorDescription=" + failedResult.ErrorDescription);

                        var exception = new Exception(failedResult.ErrorDescription);
                        var errorRecord = CreateErrorRecord(exception, errorCode);

                        ThrowTerminatingError(errorRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Each typed overload picks the proxy instance for its service and passes it to the
        /// ClientBase overload. At a call site, the members the lambda uses decide which overload
        /// binds.
        /// </summary>
        protected virtual void InvokeServiceMethod(Action<IConfigurationService> action)
        {
            InvokeServiceMethod(ConfigurationServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IQueryMonitorService> action)
        {
            InvokeServiceMethod(QueryMonitorServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IObservableTriggerService> action)
        {
            InvokeServiceMethod(ObservableTriggerServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IManagePartitionsService> action)
        {
            InvokeServiceMethod(ManagePartitionsServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IUmShadowAccountsService> action)
        {
            InvokeServiceMethod(UmShadowAccountsServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IActionsManageService> action)
        {
            InvokeServiceMethod(ActionsManageServiceProxy.Instance, action);
        }

        protected virtual void InvokeServiceMethod(Action<IGpuMonitoringService> action)
        {
            InvokeServiceMethod(ConfigurationServiceProxy.Instance, action);
        }

        /// <summary>
        /// The service named by the type argument goes to its overload above, and so to that
        /// service's proxy.
        /// </summary>
        protected void InvokeServiceMethod<TService>(Action<TService> action) where TService : class
        {
            // Matches the runtime delegate type against the listed service interfaces, in order,
            // and forwards to the typed overload that matches. Any other TService throws
            // NotSupportedException with the type's name.
            switch (action)
            {
                case Action<IConfigurationService> configuration: InvokeServiceMethod(configuration); break;
                case Action<IQueryMonitorService> queryMonitor: InvokeServiceMethod(queryMonitor); break;
                case Action<IObservableTriggerService> observableTrigger: InvokeServiceMethod(observableTrigger); break;
                case Action<IManagePartitionsService> managePartitions: InvokeServiceMethod(managePartitions); break;
                case Action<IUmShadowAccountsService> umShadowAccounts: InvokeServiceMethod(umShadowAccounts); break;
                case Action<IActionsManageService> actionsManage: InvokeServiceMethod(actionsManage); break;
                default: throw new NotSupportedException("No service proxy for " + typeof(TService).Name);
            }
        }

        /// <summary>
        /// Creates a channel from the client's factory, runs the action on it, and then disposes
        /// the channel if it implements IDisposable. Exceptions thrown by the action itself are
        /// also caught, and every caught exception ends as a terminating error with SYSTEM_ERROR
        /// and category ConnectionError.
        /// </summary>
        protected virtual void InvokeServiceMethod<TService>(ClientBase<TService> client, Action<TService> action) where TService : class
        {
            try
            {
                var channelFactory = client.ChannelFactory;
                // Logs the endpoint address to the debug stream so that -Debug shows where the
                // call goes.
                WriteDebug($"Creating channel to {channelFactory.Endpoint.Address} ...");

                TService service = channelFactory.CreateChannel();

                WriteDebug("The channel was created successfully");

                action(service);

                (service as IDisposable)?.Dispose();
            }
            catch (EndpointNotFoundException ex)
            {
                WriteDebug("Failed to call the service: " + ex.Message);
                WriteDebug("Exception: " + ex);

                var errorRecord = new ErrorRecord(new Exception(@"ZalriVio Monitor is not running properly. Please restart the ZalriVio Monitor service"), ConfigurationErrorCodes.SYSTEM_ERROR.ToString(), ErrorCategory.ConnectionError, null);
                ThrowTerminatingError(errorRecord);
            }
            catch (Exception ex)
            {
                WriteDebug("Failed to call the service: " + ex.Message);
                WriteDebug("Exception: " + ex);

                var errorRecord = new ErrorRecord(ex, ConfigurationErrorCodes.SYSTEM_ERROR.ToString(), ErrorCategory.ConnectionError, null);
                ThrowTerminatingError(errorRecord);
            }
        }

        /// <summary>
        /// Utility method to create a generic Error Record based on the ConfigurationErrorCodes returned by
        /// the Configuration Service.
        /// </summary>
        /// <param name="exception">Exception in which cause this error</param>
        /// <param name="codes">The configuration error code that was returned by the Configuration Service</param>
        /// <returns>a new Error Record representing this error</returns>
        protected virtual ErrorRecord CreateErrorRecord(Exception exception, ConfigurationErrorCodes codes)
        {
            // For example, RESOURCE_IN_USE maps to PermissionDenied, SYSTEM_ERROR maps to
            // ProtocolError, and any code not listed maps to NotSpecified. In every case the error
            // id is the name of the code.
            ErrorRecord retVal = null;
            switch (codes)
            {
                case ConfigurationErrorCodes.USER_NOT_AUTHENTICATED:
                case ConfigurationErrorCodes.USER_NOT_AUTHORIZED:
                case ConfigurationErrorCodes.INVALID_INPUT:
                case ConfigurationErrorCodes.RESOURCE_EXISTS:
                case ConfigurationErrorCodes.AD_OBJECT_ALREADY_IMPORTED:
                    retVal = new ErrorRecord(exception, codes.ToString(), ErrorCategory.InvalidArgument, null);
                    break;
                case ConfigurationErrorCodes.RESOURCE_IN_USE:
                    retVal = new ErrorRecord(exception, codes.ToString(), ErrorCategory.PermissionDenied, null);
                    break;
                case ConfigurationErrorCodes.SYSTEM_ERROR:
                    retVal = new ErrorRecord(exception, codes.ToString(), ErrorCategory.ProtocolError, null);
                    break;
                default:
                    retVal = new ErrorRecord(exception, codes.ToString(), ErrorCategory.NotSpecified, null);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// True only for parameters actually bound in this invocation, from the command line or the
        /// pipeline. This lets a cmdlet tell an omitted parameter apart from one set to its default
        /// value.
        /// </summary>
        protected bool IsParameterBound(string parameterName)
        {
            return MyInvocation.BoundParameters.ContainsKey(parameterName);
        }

        /// <summary>
        /// Reports a single ConfigurationResponse. Success writes the success message, and any
        /// failure or a null response ends in a terminating error. A null response carries no code
        /// of its own, so it is reported as SYSTEM_ERROR with a generic exception.
        /// </summary>
        protected virtual void HandleResponse(ConfigurationResponse configurationResponse)
        {
            WriteDebug("Enter HandleResponse()");

            if (null != configurationResponse && configurationResponse.IsSuccess)
            {
                WriteDebug("configurationResponse is: configurationResponse.IsSuccess=" + configurationResponse.IsSuccess.ToString());

                WriteDebug("Before WriteSuccessMessage()");
                WriteSuccessMessage();
            }
            else
            {
                ErrorRecord errorRecord = null;
                if (null != configurationResponse)
                {
                    WriteDebug("configurationResponse.ErrorCode=" + configurationResponse.ErrorCode);
                    WriteDebug("configurationResponse.ErrorDescription=" + configurationResponse.ErrorDescription);
                    WriteDebug("configurationResponse.AdditionalInfo=" + configurationResponse.AdditionalInfo);

                    var exception = new Exception(configurationResponse.ErrorDescription);
                    errorRecord = CreateErrorRecord(exception, configurationResponse.ErrorCode);
                } else {
                    WriteDebug("configurationResponse is null.");

                    errorRecord = new ErrorRecord(new Exception(""), ConfigurationErrorCodes.SYSTEM_ERROR.ToString(), ErrorCategory.NotSpecified, null);
                }

                WriteDebug("Before ThrowTerminatingError()");
                ThrowTerminatingError(errorRecord);
            }
        }

        /// <summary>
        /// Wraps obj in a PSObject and adds a PSStandardMembers member set whose
        /// DefaultDisplayPropertySet lists the given properties. PowerShell formatting then shows
        /// only those properties by default, while every property stays reachable through
        /// Select-Object or member access. Property names that are not present on obj are not
        /// checked here.
        /// </summary>
        public static PSObject SetDefaultProperties(
            object obj,
            IEnumerable<string> defaultProperties)
        {
            var pso = new PSObject(obj);

            pso.Members.Add(
                new PSMemberSet(
                    "PSStandardMembers",
                    new PSMemberInfo[]
                    {
                        new PSPropertySet("DefaultDisplayPropertySet", defaultProperties)
                    }));

            return pso;
        }
    }
}
