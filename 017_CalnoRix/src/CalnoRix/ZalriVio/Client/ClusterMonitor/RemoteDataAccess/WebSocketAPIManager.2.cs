/*
 * Opens the monitor's WebSocket channel to SolVEUrl, retrying on failure. TryOpenChannelAsync
 * resolves the proxy settings once and then loops. Each pass clears any previous channel
 * registration, fetches a JWT through TryGetAuthJWTokenAsync when UseJWTAuth is set, and calls
 * TryOpenSocketChannel. That method gets the channel from _channelManager, hooks its events and
 * registers the providers. After a failed attempt the loop waits with a doubling delay. It ends
 * when the retry limit is reached or when the caller, the retry token source or the service run
 * token cancels. Each attempt replaces the shared _channel field, and TryDisconnectAndClearChannel
 * receives the final status.
 */
using ZalriVio.Common.TypedResult;
using ZalriVio.Configuration.Contracts.SchemaBase;
using ZalriVio.Configuration.Contracts.V1.Endpoints;
using ZalriVio.Configuration.Response;
using ZalriVio.Configuration.Response.V1.Endpoints;
using ZalriVio.InfoSource.Audit;
using ZalriVio.LogonSimulation;
using ZalriVio.TransporterSDK;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WebSocket;
using LibUserManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using paCommon.Core;
using paCommon.Core.Configurations;
using paCommon.Core.Configurations.Server;
using paCommon.Core.Logging;
using paCommon.Core.MasterService.Communication;
using paCommon.Core.MasterService.Communication.Synthetics;
using paCommon.Core.Security;
using paCommon.Core.SecurityPolicy;
using paCommon.Core.Solve.Credentials;
using paCommon.Core.Tamanegi;
using CalnoRix.ApplicationState;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Auditing.Enums;
using CalnoRix.ZalriVio.Auditing.RecordDataContracts;
using CalnoRix.ZalriVio.Client.ControlModels;
using CalnoRix.ZalriVio.Client.LogonSimulation;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Diagnostics;
using CalnoRix.General;
using CalnoRix.Management;
using CalnoRix.Security.Sessions;
using CalnoRix.UMPrivateCloud.CollectorService.DataContracts;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.ConsoleSolve;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.ProcessLifecycle;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.ResourcesDB;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.SolveSchema;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.VDIData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UserManagement.DataContracts;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public partial class WebSocketAPIManager : IDisposable
    {
        /// <summary>
        /// Turns the callback-based token provider into a task and waits at most socketTimeout
        /// milliseconds. Every failure path returns null instead of throwing: a missing provider, a
        /// faulted call, a timeout or a cancellation by the caller.
        /// </summary>
        private async Task<string> TryGetAuthJWTokenAsync(CancellationToken cancellationToken)
        {
            // Without a provider the method logs and returns null, and TryOpenChannelAsync then
            // fails the attempt when UseJWTAuth is set.
            if (_jwtTokenProvider == null)
            {
                _logManager.LogError(Owner, "JW Token provider is invalid. Trying to open connection without JWT authorization.", new List<Tuple<string, object>> { Tuple.Create("GetJwtTokenError", (object)"JWTProvider object is invalid") });
                return null;
            }

            var tokenCompletionSource = new TaskCompletionSource<GetJWTTokenResponse>();
            var getTokenTask = tokenCompletionSource.Task;

            try
            {
                // TrySetResult is used so that a callback arriving after the timeout path has
                // cancelled the source does nothing. A response of another type becomes null
                // through the as cast and ends as a null token.
                _jwtTokenProvider.GetAuthJWTokenAsync(null, new OperationResponseCallBack(response => tokenCompletionSource.TrySetResult(response as GetJWTTokenResponse)));
            }
            catch (Exception ex)
            {
                // A synchronous throw from the provider faults the task, so the IsFaulted branch
                // below logs it the same way as an asynchronous failure.
                tokenCompletionSource.TrySetException(ex);
            }

            var timeoutTokenSource = new CancellationTokenSource();

            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, cancellationToken))
            {
                // Races the token against a delay. A cancellation by the caller cancels the delay,
                // which then completes first, so cancellation takes the same path as a timeout
                // rather than throwing.
                var completedTask = await Task.WhenAny(getTokenTask, Task.Delay(socketTimeout, linkedTokenSource.Token));

                if (completedTask == getTokenTask)
                {
                    // Stops the pending delay once the token task has won the race.
                    timeoutTokenSource.Cancel();

                    if (completedTask.IsFaulted)
                    {
                        _logManager.LogError(Owner, $"GetJWToken task has not completed successfully. Ex= {completedTask.Exception.InnerException}.", new List<Tuple<string, object>> { Tuple.Create("GetJwtTokenError", (object)completedTask.Exception.Message) });
                        return null;
                    }

                    // A non-faulted result can still be null, and then null is returned.
                    return getTokenTask.Result?.JWTToken;
                }

                // Marks the token task as cancelled so a late callback can no longer set a result.
                tokenCompletionSource.TrySetCanceled();
                _logManager.LogError(Owner, $"GetJWToken task has timeout after {socketTimeout} ms. Task was cancelled.", new List<Tuple<string, object>> { Tuple.Create("GetJwtTokenError", (object)completedTask?.Exception?.Message) });
            }

            return null;
        }

        /// <summary>
        /// Returns true only when _channelManager.GetChannel hands back a non-null channel, after
        /// which the channel's events are hooked and the providers registered. A null channel
        /// returns false without throwing.
        /// </summary>
        private async Task<bool> TryOpenSocketChannel(CancellationToken cancellationToken, string jwtToken, ICredentials credentials, string proxyAuthScheme)
        {
            bool result = false;
            _logManager.LogDebug(Owner,$"TryOpenSocketChannel  ==> ENTER   IsIgnoreSolveSSLCertificateErrors = {IsIgnoreSolveSSLCertificateErrors}");

            // Proxy settings are pushed to the channel manager only when a proxy was selected, and
            // the system scheme is used when proxyAuthScheme is null.
            if (_selectedServerProxyUri != null)
            {
                _logManager.LogInfo(Owner, $"TryOpenSocketChannel  ==> Applying Proxy settings to socketIOChannel manager proxyUri= {_selectedServerProxyUri?.Address.ToString() ?? "NoProxy"}, authenticationScheme= {proxyAuthScheme ?? _systemProxyAuthScheme}.");
                
                _channelManager.ApplyProxy(_selectedServerProxyUri, proxyAuthScheme ?? _systemProxyAuthScheme);
            }
           
            // Clears the registration of the previous channel before the field is overwritten by
            // the new one.
            if (_channel != null)
            {
                UnRegisterToChannel();
            }

            // Checked before the await, so a cancelled attempt throws OperationCanceledException
            // without contacting the server.
            if (cancellationToken.IsCancellationRequested)
            {
                _logManager.LogInfo(Owner, "Stop trying to open channel. Cancelleation was requested.");

                cancellationToken.ThrowIfCancellationRequested();
            }

            _logManager.LogInfo(Owner, $"TryOpenSocketChannel  ==> before await _channelManager.GetChannel   {SolVEUrl}   IsIgnoreSolveSSLCertificateErrors = {IsIgnoreSolveSSLCertificateErrors}");
            _channel = await _channelManager.GetChannel(SolVEUrl, "0", ChannelNames.MonitorConnection, true, cancellationToken, _socketTimeout, credentials, IsIgnoreSolveSSLCertificateErrors);

            if (_channel != null)
            {
                _channel.OnConnect += IOChannel_OnConnect;
                _channel.OnDisconnect += _channel_OnDisconnect;
                _channel.OnConnectFault += _channel_OnConnectFault;
                _channel.OnError += _channel_OnError;
                _channelAvailabilityRevalidationTimerInt_OnChannelGotConnectedHandlers.Add(NotifyOnSocketIOChannelHandlers);
                _logManager.LogInfo(Owner, $"Websocket channel is connected to {SolVEUrl}.");

                RegisterSocketIOProvider();
                _logManager.LogDebug(Owner, $"WebSocket providers registered to channel {SolVEUrl}.");

                TryKickStartServicesWithUnknownStatus();

                result = true;
            }
            else
            {
                _logManager.LogDebug(Owner, $"Failed to  connect to channel  '{SolVEUrl}'.  _channelManager.GetChannel  returned  NULL !");
            }

            _logManager.LogDebug(Owner, $"TryOpenSocketChannel DONE:  result = {result}");
            return result;
        }

        /// <summary>
        /// Each pass of the loop is one attempt, and the connectStatus of the last pass is the
        /// return value. Cancellation from any of the three linked tokens reaches the outer catch,
        /// which reports Canceled and returns false. This holds during the token fetch, the channel
        /// open and the retry delay alike. Other exceptions from GetProxy or from linking the
        /// tokens are not caught here.
        /// </summary>
        private async Task<bool> TryOpenChannelAsync(CancellationToken cancellationToken)
        {
            string failureReason = string.Empty;
            Exception ex = null;
            int retryNo = 0;
            // Starts at _RetryDelayStartMS and doubles after each failed attempt, capped as in the
            // retry branch below.
            int Delay = _RetryDelayStartMS;
            bool connectStatus = false;
            bool do_retry = false;

            try
            {
                _logManager.LogDebug(Owner, $"Retry # {retryNo}: Trying to create Websocket channel with latest applied settings (Proxy, JWT etc..).", new List<Tuple<string, object>> { Tuple.Create("Open Channel Retry#", (object)retryNo) });

                string proxyAuthScheme = _systemProxyAuthScheme;

                // The proxy lookup happens once, before the loop, so every retry uses the same
                // credentials and scheme. A failure here returns false at once, with no retry and
                // no event log entry.
                if (!GetProxy(out proxyAuthScheme, out ICredentials credentials, out string failureReasons))
                {
                    failureReason = $"Failed to get valid Proxy. Unable to create Websocket channel. {failureReasons ?? ""}.";
                    UnRegisterToChannel();

                    return false;
                }

                // Linking the caller's token, _openChannelRetryTokenSource and
                // _serviceRunCancellationToken lets any one of them stop the JWT wait, the channel
                // open and the retry delay.
                var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _openChannelRetryTokenSource.Token, _serviceRunCancellationToken);

                do
                {
                    if (tokenSource.Token.IsCancellationRequested)
                    {
                        tokenSource.Token.ThrowIfCancellationRequested();
                    }

                    do_retry = false;

                    try
                    {
                        UnRegisterToChannel();

                        string jwtToken = null;
                        if (UseJWTAuth)
                        {
                            jwtToken = await TryGetAuthJWTokenAsync(tokenSource.Token);

                            // A null or empty token becomes InvalidTokenException. The handler
                            // below treats it as a fatal error but still lets the loop retry.
                            if (string.IsNullOrEmpty(jwtToken))
                            {
                                failureReason = "Failed to get valid JWToken. Unable to create Websocket channel!";
                                throw new InvalidTokenException(failureReason);
                            }

                            _logManager.LogDebug(Owner, $"Valid JWToken has been received.");
                        }

                        connectStatus = await TryOpenSocketChannel(tokenSource.Token, jwtToken, credentials, proxyAuthScheme);
                    }
                    catch (ChannelAuthorizationErrorException ex1)
                    {
                        // An authorization error is only recorded and logged. Unlike the other
                        // handlers it does not call TryDisconnectAndClearChannel, and
                        // failureReason keeps its earlier value.
                        ex = ex1;
                        _logManager.LogError(Owner, $"ChannelAuthorizationErrorException  {ex.Message} failureReason = {failureReason}");
                    }
                    catch (ChannelWebsocketErrorException ex2)
                    {
                        ex = ex2;

                        failureReason = $"ChannelWebsocketErrorException Websocket channel error due to: {ex}.";
                        _logManager.LogError(Owner, failureReason, new List<Tuple<string, object>> { Tuple.Create("OpenChannelError", (object)ex.Message), Tuple.Create("Retry #", (object)retryNo) });

                        // connectStatus is always false here, because a true status ends the loop
                        // and a throwing open never assigns it.
                        TryDisconnectAndClearChannel(connectStatus, WebsocketChannelErrors.ProbeError);
                    }
                    catch (InvalidTokenException ex3)
                    {
                        failureReason = $"InvalidTokenException due to: {ex3.Message}";
                        _logManager.LogError(Owner, failureReason, null);

                        ex = ex3;

                        TryDisconnectAndClearChannel(connectStatus, WebsocketChannelErrors.FatalError);
                    }
                    catch (ChannelRegistrationException ex4)
                    {
                        failureReason = $"ChannelRegistrationException: Failed on channel registration. More specific reason could be found in Ex= {ex4}.";
                        _logManager.LogError(Owner, failureReason, new List<Tuple<string, object>> { Tuple.Create("OpenChannelError", (object)ex4.Message), Tuple.Create("Retry #", (object)retryNo) });

                        TryDisconnectAndClearChannel(connectStatus, WebsocketChannelErrors.FatalError);
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so the general handler below cannot swallow a cancellation and
                        // retry; the outer catch handles it instead.
                        throw;
                    }
                    catch (Exception ex5)
                    {
                        // Other exceptions keep the failureReason set earlier in this or a
                        // previous attempt, which may still be empty.
                        ex = ex5;

                        _logManager.LogError(Owner, $"{failureReason} Ex= {ex}", new List<Tuple<string, object>> { Tuple.Create("OpenChannelError", (object)ex.Message), Tuple.Create("Retry #", (object)retryNo) });
                    }

                    if (!connectStatus)
                    {
                        retryNo++;
                        // A negative _MaxNoRetries means no limit. With _MaxNoRetries of 3,
                        // retryNo reaches 1 and 2 with a retry each time and stops at 3, so three
                        // attempts are made in total.
                        if (_MaxNoRetries < 0 || retryNo < _MaxNoRetries)
                        {
                            // Doubling stops once Delay reaches _RetryDelayMaxMS. With a start of
                            // 1000 and a maximum of 8000 the waits are 2000, 4000 and then a
                            // steady 8000. With a start of 3000 the second doubling gives 12000,
                            // which is over the maximum. Delay then becomes 8000 plus a random
                            // value from 10000 up to socketTimeout, and it stays there because it
                            // is no longer below the maximum.
                            if (Delay < _RetryDelayMaxMS)
                            {
                                Delay *= 2;
                                if (Delay > _RetryDelayMaxMS)
                                {
                                    Delay = _RetryDelayMaxMS + _randGen.Next(10000, socketTimeout);
                                }
                            }

                            do_retry = true;

                            _logManager.LogDebug(Owner, $"Retry # {retryNo}: Waiting {Delay}ms before trying re-connect..", null);
                        }
                    }

                    if (do_retry)
                    {
                        // A cancellation during the wait throws out of the loop into the outer
                        // catch.
                        await Task.Delay(Delay, tokenSource.Token);
                    }
                } while (do_retry);
            }
            catch (OperationCanceledException ex6)
            {
                failureReason = $"Current task to open websocket channel got request to be cancelled.. {ex6}";
                _logManager.LogWarn(Owner, failureReason, new List<Tuple<string, object>> { Tuple.Create("OpenChannelError", (object)ex6.Message), Tuple.Create("Retry #", (object)retryNo) });

                // Cancellation always reports Canceled with a false status, whatever earlier
                // attempts did.
                TryDisconnectAndClearChannel(false, WebsocketChannelErrors.Canceled);
                return false;
            }

            if (!connectStatus)
            {
                // Only a run that used up its retries gets here, since the proxy failure and
                // cancellation paths return earlier. ex holds the last exception caught in any
                // attempt, or null if none threw.
                new paEventLog("").Log(failureReason + " Exp=  " + sxEventLog.GetExceptionDescription(ex, true), System.Diagnostics.EventLogEntryType.Warning, 518);
                
            }

            // Passes Ok on success and ProbeError when the retries ran out.
            TryDisconnectAndClearChannel(connectStatus, connectStatus ? WebsocketChannelErrors.Ok : WebsocketChannelErrors.ProbeError);

            return connectStatus;
        }

    }
}
