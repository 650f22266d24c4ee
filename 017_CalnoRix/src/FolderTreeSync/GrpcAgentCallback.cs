/*
 * Turns each agent operation into a MonitorCallbackRequest, writes it onto a gRPC server stream,
 * and gets the reply through a shared CallbackResultsProvider. Each public operation stamps a
 * fresh GUID request id and a callback type, maps any argument into the gRPC payload, and hands
 * the request to one of two SendAsync helpers. Those helpers wrap it in a CallbackRequest keyed by
 * connection id and this instance's owner id, and give the provider a delegate that performs the
 * actual stream write. Writes are serialized through a one-slot semaphore. AssignConnectionId must
 * run before any send, because the ConnectionId getter throws while the id is unset.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
	/// <summary>
	/// Agent callback whose requests travel over a server-side response stream; replies are matched
	/// and completed by the CallbackResultsProvider, not by this class.
	/// </summary>
	internal sealed class GrpcAgentCallback : IAgentCallback, IDisposable
	{
		/// <summary>
		/// Both dependencies are required and throw ArgumentNullException when null. The token is
		/// the stream's lifetime: it is passed to every send and semaphore wait, and its
		/// cancellation ends AwaitCancellation.
		/// </summary>
		public GrpcAgentCallback(CallbackResultsProvider callbackResultsProvider, IServerStreamWriter<MonitorCallbackRequest> callbacksStreamWriter, CancellationToken cancellationToken)
		{
			bool flag = callbackResultsProvider == null;
			if (flag)
			{
				throw new ArgumentNullException("callbackResultsProvider");
			}
			this.callbackResultsProvider = callbackResultsProvider;
			this.callbacksStreamWriter = (callbacksStreamWriter ?? throw new ArgumentNullException("callbacksStreamWriter"));
			this.cancellationToken = cancellationToken;
		}

		/// <summary>
		/// The getter throws InvalidOperationException for null or empty, so sends, write logging
		/// and FireChannelClosed all fail until a non-empty id is assigned. The setter does no
		/// check, so assigning an empty string makes later reads throw.
		/// </summary>
		private string ConnectionId
		{
			get
			{
				bool flag = string.IsNullOrEmpty(this.connectionId);
				if (flag)
				{
					throw new InvalidOperationException("Connection id for agent callback is not set");
				}
				return this.connectionId;
			}
			set
			{
				this.connectionId = value;
			}
		}

		/// <summary>
		/// Constant true; no state affects it.
		/// </summary>
		public bool IsEncrypted
		{
			get
			{
				return true;
			}
		}

		public event EventHandler<EventArgs> ChannelClosed;

		/// <summary>
		/// Can be called again to replace the id; requests created afterwards carry the new value.
		/// </summary>
		public void AssignConnectionId(string connectionId)
		{
			this.ConnectionId = connectionId;
		}

		/// <summary>
		/// Completes only when the stored token is cancelled. If it is already cancelled, Register
		/// runs the callback at once and the await finishes immediately. With a token that can
		/// never be cancelled, this never completes. It reads ConnectionId for the log before
		/// raising ChannelClosed, so the id must be set by then.
		/// </summary>
		public async Task AwaitCancellation()
		{
			TaskCompletionSource<object> completionSource = new TaskCompletionSource<object>();
			this.cancellationToken.Register(() => completionSource.SetResult(null));
			await completionSource.Task;
			GrpcAgentCallback.Log.Warn("event_name=GrpcAgentCallbackStreamCompleted connection_id=" + this.ConnectionId);
			this.FireChannelClosed();
		}

		/// <summary>
		/// Carries no payload; only the callback type tells the agent what to do, and the provider
		/// yields a bool.
		/// </summary>
		public Task<bool> IsAlive()
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.IsAlive;
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<bool>(callbackRequest);
		}

		public Task<cuAgentInfo> GetAgentInfo()
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.GetAgentInfo;
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<cuAgentInfo>(callbackRequest);
		}

		public Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.ChangeAgentConnectionOptions;
			monitorCallbackRequest.ChangeAgentConnectionOptionsRequestData = RequestDataMapper.ToGrpcAgentConnectionOptionsRequest(request);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<AgentConnectionOptionsResponse>(callbackRequest);
		}

		/// <summary>
		/// The only mapper call that also receives the connection id, so it reads ConnectionId
		/// while building the payload as well as in CreateCallbackRequest.
		/// </summary>
		public Task<ExchangeKeyResponse> ExchangeKey(ExchangeKeyRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.ExchangeKey;
			monitorCallbackRequest.ExchangeKeyRequestData = RequestDataMapper.ToGrpcExchangeKeyRequest(request, this.ConnectionId);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<ExchangeKeyResponse>(callbackRequest);
		}

		public Task<RegisterResponse> Register(RegisterRequest registerRequest)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.Register;
			monitorCallbackRequest.RegisterRequestData = RequestDataMapper.ToGrpcRegisterRequest(registerRequest);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<RegisterResponse>(callbackRequest);
		}

		/// <summary>
		/// Unlike the other operations this is synchronous.
		/// </summary>
		public void UnRegister()
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.UnRegister;
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			// Blocks the calling thread until the provider's task finishes; GetResult rethrows the
			// original exception rather than an AggregateException.
			this.SendAsync(callbackRequest).GetAwaiter().GetResult();
		}

		public Task SetAgentConfig(AgentEventLogSettings agentEventLogSettings)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.SetAgentConfig;
			monitorCallbackRequest.SetAgentConfigRequestData = RequestDataMapper.ToGrpcAgentConfig(agentEventLogSettings);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		/// <summary>
		/// Goes to the provider directly instead of through SendAsync&lt;T&gt;, so it can pass
		/// request.IsHeavyUpdate where every other typed call passes false.
		/// </summary>
		public Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.GetBufferedEvents;
			monitorCallbackRequest.GetBufferedEventsRequestData = RequestDataMapper.ToGrpcGetBufferedEventsRequest(request);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.callbackResultsProvider.SendRequestAsync<GetBufferedEventsResponse>(this.CreateCallbackRequest(callbackRequest), () => this.WriteToCallbackStreamAsync(callbackRequest), request.IsHeavyUpdate, this.cancellationToken);
		}

		public Task<string> GetServiceStatus(GetServiceStatusRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.GetServiceStatus;
			monitorCallbackRequest.GetServiceStatusData = RequestDataMapper.ToGrpcGetServiceStatusRequest(request);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<string>(callbackRequest);
		}

		public Task StartReceiving()
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.StartReceiving;
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		public Task SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.SetLoadTimeMonitoringConfig;
			monitorCallbackRequest.SetLoadTimeMonitoringConfigRequestData = RequestDataMapper.ToGrpcAppLoadTimeMonitoringConfig(config);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		public Task SetClientMetricsSettings(ClientMetricsSettings settings)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.SetClientMetricsSettings;
			monitorCallbackRequest.SetClientMetricsSettingsRequestData = RequestDataMapper.ToGrpcClientMetricsSettings(settings);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		/// <summary>
		/// The payload holds only the converted instruction id.
		/// </summary>
		public Task<bool> HasCustomInstruction(string instructionId)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.HasCustomInstruction;
			monitorCallbackRequest.HasCustomInstructionRequestData = new HasCustomInstructionRequestData
			{
				InstructionId = instructionId.ToGrpcString()
			};
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<bool>(callbackRequest);
		}

		public Task AddCustomInstruction(InstructionInfo instructionInfo)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.AddCustomInstruction;
			monitorCallbackRequest.AddCustomInstructionRequestData = InstructionMappings.ToGrpcInstructionInfo(instructionInfo);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		public Task ProcessActionRequest(paAction action)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.ProcessActionRequest;
			monitorCallbackRequest.ProcessActionRequestData = InstructionActionMapper.ToGrpcActionData(action);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		/// <summary>
		/// Uses the same ProcessActionRequestData field as ProcessActionRequest; only the callback
		/// type differs, so the agent distinguishes the two by type alone.
		/// </summary>
		public Task PostActionMessage(paAction actionMessage)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.PostActionMessage;
			monitorCallbackRequest.ProcessActionRequestData = InstructionActionMapper.ToGrpcActionData(actionMessage);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		public Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.NotifyOnNewBranchNameVersion;
			monitorCallbackRequest.NotifyOnNewBranchNameVersionRequestData = RequestDataMapper.ToGrpcNotifyOnNewBranchNameVersionRequest(request);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<NotifyOnNewBranchNameVersionResponse>(callbackRequest);
		}

		public Task SendNewBranchNameVersion(SetNewBranchNameVersionRequest request)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.SendNewBranchNameVersion;
			monitorCallbackRequest.SetNewBranchNameVersionRequestData = RequestDataMapper.ToGrpcSetNewBranchNameVersionRequest(request);
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync(callbackRequest);
		}

		/// <summary>
		/// Both strings are converted with ToGrpcString into a dedicated payload message; the
		/// provider returns a string result.
		/// </summary>
		public Task<string> ConnectOutboundExtension(string extensionId, string monitorAddress)
		{
			MonitorCallbackRequest monitorCallbackRequest = new MonitorCallbackRequest();
			monitorCallbackRequest.RequestId = GrpcAgentCallback.NewRequestId();
			monitorCallbackRequest.CallbackType = CallbackType.ConnectOutboundExtension;
			monitorCallbackRequest.ConnectOutboundExtensionRequestData = new ConnectOutboundExtensionRequestData
			{
				MonitorAddress = monitorAddress.ToGrpcString(),
				ExtensionId = extensionId.ToGrpcString()
			};
			MonitorCallbackRequest callbackRequest = monitorCallbackRequest;
			return this.SendAsync<string>(callbackRequest);
		}

		/// <summary>
		/// The delegate each SendAsync hands to the provider. The semaphore keeps to one write at a
		/// time, since a gRPC stream writer accepts only one pending write.
		/// </summary>
		private async Task WriteToCallbackStreamAsync(MonitorCallbackRequest callbackRequest)
		{
			bool lockTaken = false;
			try
			{
				// If the token is cancelled while waiting, WaitAsync throws before lockTaken is
				// set, so the finally block will not release a slot it never took.
				await this.writeLock.WaitAsync(this.cancellationToken).ConfigureAwait(false);
				lockTaken = true;
				GrpcAgentCallback.Log.Debug(string.Format("event_name=WritingToCallbackStream connection_id={0} request_id={1} callback_type={2}", this.ConnectionId, callbackRequest.RequestId, callbackRequest.CallbackType));
				Stopwatch stopwatch = Stopwatch.StartNew();
				// The stopwatch measures only the stream write, not the semaphore wait, so
				// queueing behind other writes does not count toward total_time.
				await this.callbacksStreamWriter.WriteAsync(callbackRequest).ConfigureAwait(false);
				stopwatch.Stop();
				GrpcAgentCallback.Log.Debug(string.Format("event_name=FinishedWritingToCallbackStream connection_id={0} request_id={1} callback_type={2} total_time={3}", new object[]
				{
					this.ConnectionId,
					callbackRequest.RequestId,
					callbackRequest.CallbackType,
					stopwatch.ElapsedMilliseconds
				}));
				// Five-second threshold for a single write. For example, a write taking 6200 ms
				// logs a Debug line with total_time=6200 and also this Warn line; one taking 4900
				// ms logs only the Debug line.
				bool flag = stopwatch.Elapsed > TimeSpan.FromSeconds(5.0);
				if (flag)
				{
					GrpcAgentCallback.Log.Warn(string.Format("event_name=LongWritingToCallbackStream connection_id={0} request_id={1} callback_type={2} total_time={3}", new object[]
					{
						this.ConnectionId,
						callbackRequest.RequestId,
						callbackRequest.CallbackType,
						stopwatch.ElapsedMilliseconds
					}));
				}
			}
			catch (OperationCanceledException ex)
			{
				GrpcAgentCallback.Log.Warn(string.Format("event_name=GrpcAgentCallbackFailedToWriteDueOperationCanceledException connection_id={0} request_id={1} callback_type={2}", this.ConnectionId, callbackRequest.RequestId, callbackRequest.CallbackType), ex);
			}
			catch (InvalidOperationException ex2)
			{
				GrpcAgentCallback.Log.Warn(string.Format("event_name=GrpcAgentCallbackFailedToWrite connection_id={0} request_id={1} callback_type={2}", this.ConnectionId, callbackRequest.RequestId, callbackRequest.CallbackType), ex2);
			}
			finally
			{
				// Releases only when WaitAsync actually succeeded, keeping the semaphore count at
				// most 1.
				if (lockTaken)
				{
					this.writeLock.Release();
				}
			}
		}

		/// <summary>
		/// Untyped send used by operations with no reply value; it calls the provider overload that
		/// has no heavy-update flag.
		/// </summary>
		private Task SendAsync(MonitorCallbackRequest callbackRequest)
		{
			// The write is passed as a lambda rather than started here, so the provider controls
			// when the stream write happens relative to its own bookkeeping.
			return this.callbackResultsProvider.SendRequestAsync(this.CreateCallbackRequest(callbackRequest), () => this.WriteToCallbackStreamAsync(callbackRequest), this.cancellationToken);
		}

		/// <summary>
		/// Typed send for operations whose reply the provider decodes as T; the heavy-update flag
		/// is fixed at false.
		/// </summary>
		private Task<T> SendAsync<T>(MonitorCallbackRequest callbackRequest)
		{
			return this.callbackResultsProvider.SendRequestAsync<T>(this.CreateCallbackRequest(callbackRequest), () => this.WriteToCallbackStreamAsync(callbackRequest), false, this.cancellationToken);
		}

		/// <summary>
		/// Builds the provider-side key from the connection id, this instance's ownerId, the
		/// request id and the callback type. The same ownerId is later given to CancelForOwner in
		/// Dispose.
		/// </summary>
		private CallbackRequest CreateCallbackRequest(MonitorCallbackRequest callbackRequest)
		{
			return new CallbackRequest(this.ConnectionId, this.ownerId, callbackRequest.RequestId, callbackRequest.CallbackType);
		}

		/// <summary>
		/// Copies the delegate to a local before the null check, so an unsubscribe between the
		/// check and the call cannot leave a null to invoke.
		/// </summary>
		private void FireChannelClosed()
		{
			GrpcAgentCallback.Log.Info("event_name=FireChannelClosed connection_id=" + this.ConnectionId);
			EventHandler<EventArgs> eventHandler = this.ChannelClosed;
			bool flag = eventHandler != null;
			if (flag)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Disposes the write semaphore, then asks the provider to cancel by this instance's owner
		/// id.
		/// </summary>
		public void Dispose()
		{
			this.writeLock.Dispose();
			this.callbackResultsProvider.CancelForOwner(this.ownerId);
		}

		/// <summary>
		/// Each call yields a new GUID in its default 36-character hyphenated form. Ids are never
		/// reused, so a reply can be matched to exactly one request.
		/// </summary>
		private static string NewRequestId()
		{
			return Guid.NewGuid().ToString();
		}

		private readonly CallbackResultsProvider callbackResultsProvider;

		private readonly IServerStreamWriter<MonitorCallbackRequest> callbacksStreamWriter;

		private readonly CancellationToken cancellationToken;

		/// <summary>
		/// Initial and maximum count are both 1, so it acts as an async mutex around stream writes.
		/// </summary>
		private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Null until AssignConnectionId runs; read only through the ConnectionId property.
		/// </summary>
		private string connectionId;

		/// <summary>
		/// Generated once per instance and included in every CallbackRequest this instance creates.
		/// </summary>
		private readonly Guid ownerId = Guid.NewGuid();

		/// <summary>
		/// Shared by all instances under one fixed logger name; the messages use key=value pairs
		/// with event_name first.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger("GrpcAgentCallback");
	}
}
