/*
 * Collects per-operation WCF traffic statistics and can inject artificial delays. Each message is
 * mapped by its SOAP action to a StatsBucket inside a StatModel, which is created on first use and
 * registered with the stats controller. Service-side hooks buffer messages to count bytes and time
 * AfterReceiveRequest to BeforeSendReply. Client-side hooks count requests and responses and time
 * BeforeSendRequest to AfterReceiveReply, with a Stopwatch passed along as correlation state.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace FolderTreeSync
{
	internal class WcfStatsInspector : IDispatchMessageInspector, IClientMessageInspector
	{
		public WcfStatsInspector(Type interfaceType)
		{
			// The controller may be absent; models are then kept locally but never registered.
			this.statsController = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Stats.IStatsController>(null);
			this.interfaceName = interfaceType.Name;
		}

		private StatModel<StatsBucket> CreateStatModel(string methodName)
		{
			// Each key is a lambda over the bucket rather than a captured value, so it reflects
			// the counters when evaluated.
			StatModel<StatsBucket> statModel = new ModelBuilder<StatsBucket>().Module("net").Name(this.interfaceName + "." + methodName).AppendKeyValue("Interface", (StatsBucket m) => this.interfaceName).AppendKeyValue("Method", (StatsBucket m) => m.StatName).AppendKeyValue("ServerLatency", (StatsBucket m) => m.ServerLatency.Sample()).AppendKeyValue("ClientLatency", (StatsBucket m) => m.ClientLatency.Sample()).AppendKeyValue("LastSvc", (StatsBucket m) => m.ServerLatency.lastValue).AppendKeyValue("LastClient", (StatsBucket m) => m.ClientLatency.lastValue).AppendKeyValue("BandwidthIn", (StatsBucket m) => m.InboundRate.SampleRate()).AppendKeyValue("BandwidthOut", (StatsBucket m) => m.OutboundRate.SampleRate()).AppendKeyValue("MaxSrvLatency", (StatsBucket m) => m.MaxServerLatency.Sample()).AppendKeyValue("MaxCltLatency", (StatsBucket m) => m.MaxClientLatency.Sample()).AppendKeyValue("req", (StatsBucket m) => m.RequestCount).AppendKeyValue("res", (StatsBucket m) => m.ResponseCount).BuildStatModel();
			statModel.Level = LogLevel.Debug;
			statModel.State.StatName = methodName;
			return statModel;
		}

		private StatsBucket GetBucket(Message message)
		{
			bool created = false;
			if (!WcfStatsInspector.monitoringEnabled)
			{
				return WcfStatsInspector.defaultBucket;
			}
			string text = message.Headers.Action;
			// Keeps the text after the last '/', or the whole action if there is none; with the
			// next step, actions ending in "/Ping" and "/PingResponse" both give "Ping", so a
			// request and its reply share a bucket.
			text = text.Substring(text.LastIndexOf('/') + 1);
			if (text.EndsWith("Response"))
			{
				text = text.Substring(0, text.Length - "Response".Length);
			}
			// created is set only if the factory runs during this call, so a model is registered
			// with the controller when its method name is first seen, not on every message.
			StatModel<StatsBucket> statModel = this.stats.GetOrAdd(text, (string name) =>
			{
				created = true;
				return this.CreateStatModel(name);
			});
			if (created && this.statsController != null)
			{
				this.statsController.AddStat(statModel);
			}
			return statModel.State;
		}

		public Object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			if (request != null && WcfStatsInspector.monitoringEnabled)
			{
				// A message body can be read only once, so a buffered copy is measured and the
				// request replaced with a fresh message for the dispatcher.
				MessageBuffer messageBuffer = request.CreateBufferedCopy(int.MaxValue);
				request = messageBuffer.CreateMessage();
				WcfStatsInspector.StatsBucket bucket = this.GetBucket(request);
				bucket.InboundRate.Increment(messageBuffer.BufferSize);
				WcfStatsInspector.ApplyReceiveDelay();
			}
			return Stopwatch.StartNew();
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
			// Any exception, including the one Delay throws for a negative SendDelay, is swallowed
			// here and never reaches the dispatcher.
			try
			{
				if (reply != null && WcfStatsInspector.monitoringEnabled)
				{
					MessageBuffer messageBuffer = reply.CreateBufferedCopy(int.MaxValue);
					WcfStatsInspector.StatsBucket bucket = this.GetBucket(reply);
					// The reply is serialized to memory only to measure its length for the
					// outbound rate.
					using (MemoryStream memoryStream = new MemoryStream())
					{
						messageBuffer.WriteMessage(memoryStream);
						byte[] array = memoryStream.ToArray();
						bucket.OutboundRate.Increment(array.Length);
					}
					reply = messageBuffer.CreateMessage();
					// Elapsed time includes SendDelay, but not ReceiveDelay, which ran before
					// AfterReceiveRequest started this watch.
					Stopwatch stopwatch = correlationState as Stopwatch;
					WcfStatsInspector.ApplySendDelay();
					stopwatch.Stop();
					AvgCounter avgCounter = bucket.ServerLatency.Append(stopwatch.ElapsedMilliseconds);
					bucket.MaxServerLatency.Append(stopwatch.ElapsedMilliseconds);
				}
			}
			catch
			{
			}
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			if (reply != null && WcfStatsInspector.monitoringEnabled)
			{
				WcfStatsInspector.StatsBucket bucket = this.GetBucket(reply);
				Interlocked.Increment(ref bucket.ResponseCount);
				WcfStatsInspector.ApplyReceiveDelay();
				Stopwatch stopwatch = correlationState as Stopwatch;
				stopwatch.Stop();
				AvgCounter avgCounter = bucket.ClientLatency.Append(stopwatch.ElapsedMilliseconds);
				bucket.MaxClientLatency.Append(stopwatch.ElapsedMilliseconds);
			}
		}

		public Object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			if (request != null && WcfStatsInspector.monitoringEnabled)
			{
				int count = Interlocked.Increment(ref this.GetBucket(request).RequestCount);
				Stopwatch stopwatch = Stopwatch.StartNew();
				WcfStatsInspector.ApplySendDelay();
				return stopwatch;
			}
			// Without monitoring no Stopwatch is made, and AfterReceiveReply checks the same flag
			// before timing.
			return null;
		}

		private static void Delay(int milliseconds)
		{
			// Zero means no delay, a negative value blocks traffic by throwing, and a positive
			// value sleeps the calling thread for that many milliseconds.
			if (milliseconds == 0)
			{
				return;
			}
			if (milliseconds < 0)
			{
				throw new Exception("Monitors communication is blocked");
			}
			System.Threading.Thread.Sleep(milliseconds);
		}

		private static void ApplyReceiveDelay()
		{
			WcfStatsInspector.Delay(WcfStatsInspector.ReceiveDelay);
		}

		private static void ApplySendDelay()
		{
			WcfStatsInspector.Delay(WcfStatsInspector.SendDelay);
		}

		private CalnoRix.ZalriVio.Stats.IStatsController statsController;

		private string interfaceName;

		/// <summary>
		/// Static, so one setting applies to every inspector instance.
		/// </summary>
		public static int ReceiveDelay;

		public static int SendDelay;

		private ConcurrentDictionary<string, StatModel<StatsBucket>> stats = new ConcurrentDictionary<string, StatModel<StatsBucket>>();

		private static readonly WcfStatsInspector.StatsBucket defaultBucket = new WcfStatsInspector.StatsBucket();

		/// <summary>
		/// Static readonly, so the option is read once at type initialization and later changes are
		/// not seen.
		/// </summary>
		private static readonly bool monitoringEnabled = CalnoRix.ZalriVio.Utils.ReadOptionsFlagHKLM("MonitorNetworkDiagnostics", false);

		private class StatsBucket
		{
			public StatsBucket()
			{
			}

			public string StatName;

			public AvgCounter ServerLatency;

			public AvgCounter ClientLatency;

			public int RequestCount;

			public int ResponseCount;

			public MaxCounter MaxServerLatency = new MaxCounter();

			public MaxCounter MaxClientLatency = new MaxCounter();

			public RateCounter InboundRate = new RateCounter();

			public RateCounter OutboundRate = new RateCounter();
		}
	}
}
