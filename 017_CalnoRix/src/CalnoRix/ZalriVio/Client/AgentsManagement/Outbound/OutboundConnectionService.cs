/*
 * Handles an agent's first connect and its reconnect. Both paths require loaded configuration,
 * resolve the computer and ensure it is outbound-ready. They then get an agent callback from the
 * caller's claims, register the connection with the infra-tree information collector and await
 * that connection's establishment, returning its Id as a string. A first connect is authorised by
 * a reservation that supplies the guid and name, and it marks the computer outbound-ready through
 * a tree-store update when needed. A reconnect instead requires a computer already in reconnecting
 * state and already outbound-ready. Failures are reported through the outbound UI service and
 * rethrown.
 */
using ZalriVio.Configuration.Client;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    internal partial class OutboundConnectionService : OutboundConnectionServiceBase, IOutboundConnectionService
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(OutboundConnectionService));

        /// <summary>
        /// The computerName argument is replaced by the name stored with the reservation, so logs
        /// after the lookup use the reservation's name.
        /// </summary>
        public async Task<ConnectComputerResult> EstablishConnectComputerOutboundConnection(string reservationId, string computerName, ClaimsPrincipal claimsPrincipal)
        {
            // Stays null until the reservation lookup fills it, so an early failure is reported
            // without a guid.
            string computerGuid = null;

            try
            {
                _logger.Info($"event_name=ProcessingConnectRequest reservationId={reservationId} computerName={computerName}");

                // A null root folder means configuration is not loaded; the request is rejected
                // before any state changes.
                if (_functionsFolder.GetRootFolder() == null)
                {
                    throw new InvalidOperationException("Configuration was not yet loaded");
                }

                if (!_outboundReservationService.IsValidOutboundReservation(reservationId, out computerGuid, out computerName))
                {
                    throw new InvalidOperationException($"Reservation is unknown: {reservationId}");
                }

                var computer = GetComputer(computerGuid, computerName);

                // Marking happens only when the computer is not yet ready, so a repeated connect
                // skips the store update and the wait.
                if (!computer.oComputerItem.IsOutboundReadyComputer(_computerOrchestrationService))
                {
                    _logger.Info($"event_name=MarkingComputerAsOutboundReady computerGuid={computerGuid} computerName={computerName}");
                    await MarkOutboundReadyComputer(computer);
                }

                var callback = await GetAgentCallback(claimsPrincipal);

                // False here marks a first connect; the reconnect path sets true on the same
                // property before registering.
                computer.IsReconnectEstablished = false;
                var informationSourceTask = _infraTreeInformationCollector.AddOutboundComputerConnection(computer, callback);

                _logger.Info($"event_name=WaitingForOpeningOutboundConnection reservationId={reservationId} computerGuid={computerGuid} computerName={computerName}");

                // There is no timeout of its own here: the request waits as long as
                // EstablishConnectionTask does, and a fault in that task falls into the catch
                // below.
                var computerConnectedResult = new ConnectComputerResult
                {
                    ConnectionId = (await informationSourceTask.EstablishConnectionTask)
                                                               .Id
                                                               .ToString()
                };

                _logger.Info($"event_name=ConnectedComputer reservationId={reservationId} connectionId={computerConnectedResult.ConnectionId} computerName={computer.sName} reservationId={reservationId}");

                return computerConnectedResult;
            }
            catch (Exception e)
            {
                // A bare throw keeps the original exception and stack for the caller after the
                // error is reported.
                _outboundUiService.LogOutboundError("Failed to create outbound connection for computer", computerGuid, computerName, e);
                throw;
            }
        }

        /// <summary>
        /// The awaiter is registered under the computer's ObjectGuid before the store update is
        /// submitted, so a completion that arrives right after submission is not missed.
        /// </summary>
        private async Task MarkOutboundReadyComputer(ComputerItemCache computer)
        {
            var outboundReadyAwaiter = new TaskCompletionSource<bool>();
            _outboundReadyAwaiters[computer.ObjectGuid] = outboundReadyAwaiter;

            var update = _treeStore.InitializeUpdate();
            update.UpdateItem<cuComputerTreeItem>(computer.oComputerItem, MarkItemAsOutboundReady);
            await _treeStore.SubmitChanges(update, false, null, false);

            _logger.Info($"event_name=WaitingForOutboundReadyUpdate computerGuid={computer.ObjectGuid} computerName={computer.sName}");

            // Waits at most 60 seconds; on timeout the method still returns normally and the
            // connect continues, with the outcome only logged.
            var completedTask = await Task.WhenAny(outboundReadyAwaiter.Task, Task.Delay(TimeSpan.FromSeconds(60)));
            var updated = completedTask == outboundReadyAwaiter.Task;

            _logger.Info($"event_name=FinishedWaitingForOutboundReadyUpdate result={updated} computerGuid={computer.ObjectGuid} computerName={computer.sName}");

            // The awaiter is removed whether the update arrived or the wait timed out.
            _outboundReadyAwaiters.TryRemove(computer.ObjectGuid, out _);
        }

        public async Task<ConnectComputerResult> EstablishReconnectOutboundConnection(string computerName, ClaimsPrincipal claimsPrincipal)
        {
            string computerGuid = null;

            try
            {
                _logger.Info($"event_name=ProcessingReconnectRequest computerName={computerName}");

                if (_functionsFolder.GetRootFolder() == null)
                {
                    throw new InvalidOperationException("Configuration was not yet loaded");
                }

                // The lookup is by name only; an unknown computer, or one without a tree item,
                // ends the reconnect here.
                var computer = TryGetReconnectingComputerByName(computerName);
                if (computer?.oComputerItem == null)
                {
                    throw new ComputerNotReconnectingException();
                }

                // The guid is known only from this point, so earlier failures are reported without
                // it.
                computerGuid = computer.oGuid.ToString();
                if (!computer.oComputerItem.IsOutboundReadyComputer(_computerOrchestrationService))
                {
                    throw new ComputerNotMarkedAsOutboundReadyException();
                }

                var callback = await GetAgentCallback(claimsPrincipal);

                computer.IsReconnectEstablished = true;

                var informationSourceTask = _infraTreeInformationCollector.AddOutboundComputerConnection(computer, callback);
                _logger.Info($"event_name=WaitingForOpeningOutboundConnection computerGuid={computerGuid} computerName={computerName}");

                var connectionId = (await informationSourceTask.EstablishConnectionTask)
                                                               .Id;

                var ConnectionId = connectionId.ToString();

                _logger.Info($"event_name=ReconnectedComputer connectionId={computerGuid} computerName={computer.sName}");

                return new ConnectComputerResult
                {
                    ConnectionId = ConnectionId
                };
            }
            catch (ComputerNotReconnectingException)
            {
                // This case is logged at Info and rethrown without going to the outbound UI
                // service.
                _logger.Info($"event_name=ReconnectFailedDueToComputerNotInReconnectingState computerName={computerName}");
                throw;
            }
            catch (Exception e)
            {
                _outboundUiService.LogOutboundError("Failed to reconnect computer", computerGuid, computerName, e);
                throw;
            }
        }
    }
}
