/*
 * Runs the asynchronous steps of AgentConnectionProvider as explicit IAsyncStateMachine structs: a
 * key exchange that opens an encrypted agent channel, an action run under a SemaphoreSlim, timed
 * batched pulls over a list of connections, processing of every connection, and the repeating pull
 * loop. Each MoveNext reads State to find where to resume. On suspending it stores the awaiter in
 * a field and schedules itself through Builder.AwaitUnsafeOnCompleted, and -2 marks completion.
 * The loop calls GetConnections and PullConnectionsAsync once per iteration, and the batch machine
 * calls PullConnectionAsync for each connection. They share provider fields such as syncRoot,
 * IsActiveMode, retryCount, timeoutSeconds and maxPendingConnections.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Operations;
using CalnoRix.ZalriVio.Client.Other;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Communication.DataContracts.WCFContracts;
using CalnoRix.ZalriVio.ConnectivityTest;
using CalnoRix.ZalriVio.Jobs;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
	public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
	{
		private partial struct EstablishChannelStateMachine : IAsyncStateMachine
		{
			/// <summary>
			/// Sends the client's key-exchange public key, key size and UserInfo to the agent. A
			/// response without Success is thrown with its ErrorMessage. Otherwise the base64 Blob
			/// is decrypted into a session key whose first 16 bytes and next 8 bytes become the two
			/// arguments of the encryptor.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				AgentConnectionProvider agentConnectionProvider = Provider;
				AgentChannelInfo result;
				try
				{
					ExchangeKeyRequest request;
					TaskAwaiter<ExchangeKeyResponse> awaiter;
					if (num != 0)
					{
						request = new ExchangeKeyRequest
						{
							PublicKey = agentConnectionProvider.clientCertificateProvider.KeyExchangePublicKey,
							KeySize = agentConnectionProvider.clientCertificateProvider.KeyExchangeKeySize,
							UserInfo = UserInfo
						};
						awaiter = Channel.ExchangeKey(request).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							// State 0 marks suspension on ExchangeKey, so the next MoveNext takes
							// the else branch and reads the stored awaiter.
							int num2 = (State = 0);
							num = num2;
							Awaiter = awaiter;
							Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = Awaiter;
						// Resetting the stored awaiter drops this struct's reference to the
						// finished task.
						Awaiter = default(TaskAwaiter<ExchangeKeyResponse>);
						int num3 = (State = -1);
						num = num3;
					}
					ExchangeKeyResponse result2 = awaiter.GetResult();
					if (!result2.Success)
					{
						throw new Exception(result2.ErrorMessage);
					}
					// A Blob that is not valid base64 throws FormatException here, which ends up
					// in the returned task through the catch below.
					byte[] data = Convert.FromBase64String(result2.Blob);
					byte[] array = agentConnectionProvider.clientCertificateProvider.DecryptSessionKey(data);
					string sessionId = result2.SessionId;
					byte[] data2 = new byte[16];
					byte[] array2 = new byte[8];
					// The decrypted key must hold at least 24 bytes: for a 24-byte array, bytes
					// 0–15 go to data2 and bytes 16–23 to array2. A shorter array makes Array.Copy
					// throw, faulting the task.
					global::System.Array.Copy(array, data2, 16);
					global::System.Array.Copy(array, 16, array2, 0, 8);
					paSymmetricEncryptor symmetricEncryptor = new paSymmetricEncryptor(data2, array2)
					{ SessionId = sessionId };
					// The same encryptor instance is assigned to both Encryptor and
					// SymmetricEnryptor, and it carries the session id from the response.
					result = new AgentChannelInfo
					{
						AgentInfo = AgentInfo,
						Channel = Channel,
						Encryptor = symmetricEncryptor,
						FrameworkVersion = agentConnectionProvider.GetFrameworkVersion(AgentInfo),
						UserInfo = UserInfo,
						ClientCertificatePolicy = AgentInfo.ClientCertificateMode,
						SymmetricEnryptor = symmetricEncryptor
					};
				}
				catch (Exception exception)
				{
					// Every failure, including an unsuccessful key exchange, is handed to the
					// builder, so callers observe it when awaiting rather than from MoveNext.
					State = -2;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				Builder.SetResult(result);
			}

			/// <summary>
			/// The builder needs this call when the struct is moved to the heap on its first
			/// suspension.
			/// </summary>
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct RunLockedStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncTaskMethodBuilder Builder;

			public SemaphoreSlim Semaphore;

			public Func<Task> Action;

			/// <summary>
			/// One awaiter field serves both the semaphore wait and the action, since only one of
			/// them is pending at a time.
			/// </summary>
			private TaskAwaiter Awaiter;

			/// <summary>
			/// Acquires Semaphore, awaits the task returned by Action, and releases the semaphore
			/// once the action has finished or thrown. If WaitAsync itself fails, the exception is
			/// raised before the inner try, so nothing is released.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				try
				{
					TaskAwaiter awaiter;
					if (num != 1)
					{
						if (num != 0)
						{
							awaiter = Semaphore.WaitAsync().GetAwaiter();
							if (!awaiter.IsCompleted)
							{
								num = (State = 0);
								Awaiter = awaiter;
								Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
								return;
							}
						}
						else
						{
							awaiter = Awaiter;
							Awaiter = default(TaskAwaiter);
							num = (State = -1);
						}
						awaiter.GetResult();
					}
					try
					{
						if (num != 1)
						{
							awaiter = Action().GetAwaiter();
							if (!awaiter.IsCompleted)
							{
								num = (State = 1);
								Awaiter = awaiter;
								Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
								return;
							}
						}
						else
						{
							awaiter = Awaiter;
							Awaiter = default(TaskAwaiter);
							num = (State = -1);
						}
						awaiter.GetResult();
					}
					finally
					{
						// While suspended on the action, num is 1, so the lock stays held across
						// the await. Release happens only when MoveNext leaves the block for good,
						// including when Action throws synchronously.
						if (num < 0)
						{
							_ = Semaphore.Release();
						}
					}
				}
				catch (Exception exception)
				{
					State = -2;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct PullConnectionsStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncTaskMethodBuilder Builder;

			public List<AgentConnection> Connections;

			public AgentConnectionProvider Provider;

			public CancellationToken CancellationToken;

			/// <summary>
			/// Collects the pull tasks from every batch for the final WhenAll, and is cleared on
			/// every exit path.
			/// </summary>
			private List<Task> AllTasks;

			/// <summary>
			/// Kept in a field so iteration over batches can resume after an await.
			/// </summary>
			private List<List<AgentConnection>>.Enumerator BatchEnumerator;

			private Stopwatch BatchStopwatch;

			private List<Task> BatchTasks;

			private TaskAwaiter Awaiter;

			/// <summary>
			/// Pulls every connection in batches of maxPendingConnections and paces each batch to
			/// last at least one second. It then awaits the tasks gathered across batches. A null
			/// list completes at once with no work.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				AgentConnectionProvider agentConnectionProvider = Provider;
				try
				{
					TaskAwaiter awaiter;
					if (num == 2)
					{
						awaiter = Awaiter;
						Awaiter = default(TaskAwaiter);
						num = (State = -1);
					}
					else
					{
						// As an unsigned value, any State other than 0 or 1 is large (−1 becomes
						// 4294967295), so this branch is the fresh start; states 0 and 1 resume
						// inside the batch loop.
						if ((uint)num > 1u)
						{
							if (Connections == null)
							{
								State = -2;
								AllTasks = null;
								Builder.SetResult();
								return;
							}
							List<List<AgentConnection>> obj = agentConnectionProvider.SplitIntoBatches(Connections, agentConnectionProvider.maxPendingConnections);
							AllTasks = new List<Task>();
							BatchEnumerator = obj.GetEnumerator();
						}
						try
						{
							while (true)
							{
								if (num != 1)
								{
									if (num != 0)
									{
										if (!BatchEnumerator.MoveNext())
										{
											break;
										}
										List<AgentConnection> current = BatchEnumerator.Current;
										Stopwatch stopwatch = Stopwatch.StartNew();
										BatchStopwatch = stopwatch;
										BatchTasks = new List<Task>();
										List<AgentConnection>.Enumerator enumerator = current.GetEnumerator();
										try
										{
											while (enumerator.MoveNext())
											{
												AgentConnection current2 = enumerator.Current;
												// Cancellation is checked before each pull is
												// started, so a cancelled token stops a batch
												// part-way and faults the returned task.
												CancellationToken.ThrowIfCancellationRequested();
												BatchTasks.Add(agentConnectionProvider.PullConnectionAsync(current2, CancellationToken));
											}
										}
										finally
										{
											if (num < 0)
											{
												enumerator.Dispose();
											}
										}
										// The batch waits on TaskExtensions2.WhenPercentComplete
										// with LoadShedThreshold instead of on all of its tasks,
										// and then on the regulator's WaitForBatch.
										awaiter = TaskExtensions2.WhenPercentComplete(BatchTasks, LoadShedThreshold).GetAwaiter();
										if (!awaiter.IsCompleted)
										{
											num = (State = 0);
											Awaiter = awaiter;
											Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
											return;
										}
									}
									else
									{
										awaiter = Awaiter;
										Awaiter = default(TaskAwaiter);
										num = (State = -1);
									}
									awaiter.GetResult();
									agentConnectionProvider.informationSourceTaskFactory.Regulator.WaitForBatch();
									// TaskStatus values from RanToCompletion upward are
									// RanToCompletion, Canceled and Faulted. Only pulls already
									// finished at this point join AllTasks, and pulls still
									// running are not awaited below.
									AllTasks.AddRange(BatchTasks.Where((Task t) => t.Status >= TaskStatus.RanToCompletion));
									BatchStopwatch.Stop();
									// Pads a batch to one second: a batch taking 300 ms waits 700
									// ms more, while one taking 1200 ms gives −200 and starts the
									// next batch at once.
									long millisecondsDelay = 1000 - BatchStopwatch.ElapsedMilliseconds;
									if (millisecondsDelay > 0)
									{
										awaiter = Task.Delay((int)millisecondsDelay, CancellationToken).GetAwaiter();
										if (!awaiter.IsCompleted)
										{
											num = (State = 1);
											Awaiter = awaiter;
											Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
											return;
										}
										awaiter.GetResult();
									}
								}
								else
								{
									awaiter = Awaiter;
									Awaiter = default(TaskAwaiter);
									num = (State = -1);
									awaiter.GetResult();
								}
								BatchStopwatch = null;
								BatchTasks = null;
							}
						}
						finally
						{
							// Skipped while suspended at states 0 or 1, so the batch enumerator
							// survives the await and is disposed only when the loop really ends.
							if (num < 0)
							{
								BatchEnumerator.Dispose();
							}
						}
						BatchEnumerator = default(List<List<AgentConnection>>.Enumerator);
						// Every task in AllTasks has already finished, so this await mainly
						// rethrows a fault or cancellation from one of them.
						awaiter = Task.WhenAll(AllTasks).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							int num2 = (State = 2);
							num = num2;
							Awaiter = awaiter;
							Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					awaiter.GetResult();
				}
				catch (Exception exception)
				{
					State = -2;
					AllTasks = null;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				AllTasks = null;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ProcessConnectionStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncTaskMethodBuilder Builder;

			public AgentConnectionProvider Provider;

			private TaskAwaiter Awaiter;

			/// <summary>
			/// Runs ProcessAsync on each connection through ForEachConnectionAsync and completes
			/// when that task does, passing on its exception.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				AgentConnectionProvider agentConnectionProvider = Provider;
				try
				{
					TaskAwaiter awaiter;
					if (num != 0)
					{
						awaiter = agentConnectionProvider.ForEachConnectionAsync((AgentConnection p) => p.ProcessAsync()).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = (State = 0);
							Awaiter = awaiter;
							Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = Awaiter;
						Awaiter = default(TaskAwaiter);
						num = (State = -1);
					}
					awaiter.GetResult();
				}
				catch (Exception exception)
				{
					State = -2;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct PullInformationLoopStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncTaskMethodBuilder Builder;

			public AgentConnectionProvider Provider;

			public CancellationToken CancellationToken;

			private TaskAwaiter Awaiter;

			private Stopwatch IterationStopwatch;

			/// <summary>
			/// Reads IsActiveMode under syncRoot and, when inactive, completes without doing
			/// anything. Otherwise it runs InitializeCollectionAsync once, then repeats pull cycles
			/// until cancelled or until an error ends the loop.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				AgentConnectionProvider agentConnectionProvider = Provider;
				try
				{
					try
					{
						TaskAwaiter awaiter;
						if (num != 1 && num != 2)
						{
							if (num != 0)
							{
								bool lockTaken = false;
								bool isActiveMode;
								try
								{
									System.Threading.Monitor.Enter(agentConnectionProvider.syncRoot, ref lockTaken);
									isActiveMode = agentConnectionProvider.IsActiveMode;
								}
								finally
								{
									if (num < 0 && lockTaken)
									{
										System.Threading.Monitor.Exit(agentConnectionProvider.syncRoot);
									}
								}
								if (!isActiveMode)
								{
									State = -2;
									Builder.SetResult();
									return;
								}
								awaiter = agentConnectionProvider.InitializeCollectionAsync().GetAwaiter();
								if (!awaiter.IsCompleted)
								{
									num = (State = 0);
									Awaiter = awaiter;
									Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
									return;
								}
							}
							else
							{
								awaiter = Awaiter;
								Awaiter = default(TaskAwaiter);
								num = (State = -1);
							}
							awaiter.GetResult();
						}
						while (true)
						{
							if (num != 2)
							{
								if (num != 1)
								{
									// Checked at the top of every iteration, so cancellation
									// during the wait below ends the loop before another pull
									// starts.
									CancellationToken.ThrowIfCancellationRequested();
									log.Debug(string.Format("event_name=AgentDataCollectionPreIterate iteration_interval={0}", TimeSpan.FromSeconds(agentConnectionProvider.retryCount)));
									Stopwatch stopwatch = Stopwatch.StartNew();
									IterationStopwatch = stopwatch;
									// The connection list is fetched again each iteration, so
									// connections added or removed between cycles are picked up.
									List<AgentConnection> connections = agentConnectionProvider.GetConnections();
									awaiter = agentConnectionProvider.PullConnectionsAsync(connections, CancellationToken).GetAwaiter();
									if (!awaiter.IsCompleted)
									{
										num = (State = 1);
										Awaiter = awaiter;
										Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
										return;
									}
								}
								else
								{
									awaiter = Awaiter;
									Awaiter = default(TaskAwaiter);
									num = (State = -1);
								}
								awaiter.GetResult();
								IterationStopwatch.Stop();
								agentConnectionProvider.MetricsLogger.LogActiveCollectionCycleInSec(IterationStopwatch.Elapsed.TotalMilliseconds);
								log.Debug(string.Format("event_name=AgentDataCollectionPostIterate iteration_interval={0} iteration_duration={1}", TimeSpan.FromSeconds(agentConnectionProvider.retryCount), IterationStopwatch.Elapsed));
								// Stores the last cycle's duration in seconds: an iteration of
								// 12500 ms sets timeoutSeconds to 12.5.
								agentConnectionProvider.timeoutSeconds = IterationStopwatch.Elapsed.TotalMilliseconds / 1000.0;
								CancellationToken.ThrowIfCancellationRequested();
								// retryCount is used as the cycle length in seconds. With
								// retryCount 30 and a 12 s iteration, the loop waits 18 s; an
								// iteration over 30 s gives a negative remainder and the next
								// cycle starts at once.
								TimeSpan timeSpan = TimeSpan.FromSeconds(agentConnectionProvider.retryCount);
								TimeSpan timeSpan2 = timeSpan.Subtract(IterationStopwatch.Elapsed);
								if (timeSpan2.TotalMilliseconds > 0.0)
								{
									awaiter = Task.Delay(timeSpan2, CancellationToken).GetAwaiter();
									if (!awaiter.IsCompleted)
									{
										int num2 = (State = 2);
										num = num2;
										Awaiter = awaiter;
										Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
										return;
									}
									awaiter.GetResult();
								}
							}
							else
							{
								awaiter = Awaiter;
								Awaiter = default(TaskAwaiter);
								num = (State = -1);
								awaiter.GetResult();
							}
							IterationStopwatch = null;
						}
					}
					catch (OperationCanceledException ex)
					{
						// Cancellation is logged and rethrown, so the returned task ends through
						// the builder's exception path.
						log.Error(string.Format("operation pulling information from agents was cancelled - {0}", ex), ex);
						throw;
					}
					catch (Exception ex2)
					{
						// Any other error is logged and, when a StatsController exists, reported
						// as PullInformationEventsFault. It is then swallowed, which ends the loop
						// and completes the task successfully.
						log.Fatal(string.Format("Error while pulling information from agents - {0}", ex2), ex2);
						StatsController controller = StatsController.GetController();
						controller?.ReportEvent("PullInformationEventsFault", null, null, global::System.Tuple.Create<string, object>("Error", ex2.ToString()));
					}
				}
				catch (Exception exception)
				{
					State = -2;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private partial struct DeploymentStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncTaskMethodBuilder Builder;

			/// <summary>
			/// Connection and DeploymentProvider are the inputs; DeploymentTask and Awaiter are
			/// private fields holding values between resumptions.
			/// </summary>
			public AgentConnection Connection;

			public IAgentDeploymentProvider DeploymentProvider;

			private DeploymentTask DeploymentTask;

			private TaskAwaiter Awaiter;
		}
	}
}
