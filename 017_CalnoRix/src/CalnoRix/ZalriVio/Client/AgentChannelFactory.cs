/*
 * Opens WCF channels to agents by DNS name and port, and tracks per-agent encryption outcomes and
 * runtime version counts for statistics reporting. OpenChannel and OpenChannelAsync first open a
 * channel on the plain service path; when EnforceEncryption is on, they ask that channel for agent
 * info, then close it and reopen on the "/v2" path with transport security and a DNS endpoint
 * identity. Failures along the encrypted path are recorded through UpdateAgentEncUsecase, which
 * keeps one outcome per host in m_AgentsUsecase and adjusts the matching counter in the shared
 * live AgentStats. initReporting must run before any counter update, because it assigns live.
 */
using System;
using CalnoRix.ZalriVio.WCF;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using CalnoRix.ZalriVio.Common;
using CalnoRix.General;
using log4net;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client
{
	public partial class AgentChannelFactory : IAgentChannelFactory, IAgentChannelMetricsLogger
	{
		private readonly ILog m_Logger = LogManager.GetLogger(nameof(AgentChannelFactory));

		/// <summary>
		/// Read by OpenChannel and OpenChannelAsync after the first channel opens, and read again
		/// by the "enc" stat each time the report is built.
		/// </summary>
		private bool m_EnforceEncryption;
		/// <summary>
		/// Last recorded encryption outcome per agent host, keyed case-insensitively so that
		/// "Host1" and "host1" count as one agent. Every access is made under a lock on the
		/// dictionary itself.
		/// </summary>
		private Dictionary<string, AgentEncUsecase> m_AgentsUsecase = new Dictionary<string, AgentEncUsecase>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Exception message used when an agent reports that it cannot use an encrypted channel.
		/// </summary>
		private const string c_NoEncComunicationText = "The agent does not support encrypted communication. Upgrade the agent to version 8.2.5 or later";
		/// <summary>
		/// Wraps whatever exception occurred while building or opening the authenticated "/v2"
		/// channel.
		/// </summary>
		private const string c_EncriptionFailed = "Failed to establish an encrypted connection with the agent. Refer to ZalriVio Agent documentation.";

		/// <summary>
		/// The identity provider and restriction validator are always created here; only the
		/// permission evaluator comes from the caller.
		/// </summary>
		public AgentChannelFactory(IConnectionPermissionEvaluator evaluationProvider)
		{
			UserIdentity = new ConnectionUserIdentityProvider();
			RestrictionValidator = new AgentConnectionRestrictionValidator();
			ConnectionPermissionsEvaluator = evaluationProvider;

			// Creates live, which the counter update methods below dereference.
			initReporting();
		}

		#region IAgentChannelFactory Members

		public bool EnforceEncryption
		{
			get => m_EnforceEncryption;
			set => m_EnforceEncryption = value;
		}

		/// <summary>
		/// With EnforceEncryption off, the first channel is returned as is. With it on, that
		/// channel serves only as a probe: it is closed and a second, encrypted channel is
		/// returned.
		/// </summary>
		public IAgentChannel OpenChannel(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options = null)
		{
			m_Logger.Debug($"event_name=openingAgentChannel dnsName={dnsName} port={port} Stack trace: {sxDebug.GetStackTrace()}");

			// A local channel skips the network entirely, so neither encryption checks nor
			// statistics apply to it.
			if (options != null && options.IsLocalChannel)
			{
				return new LocalChannel(callback);
			}

			if (options == null)
			{
				options = OpenChannelOptions.Default;
			}

			var gwTemp = openAgentChannel(dnsName, port, callback, options);
			if (!EnforceEncryption)
			{
				return gwTemp;
			}
			// EnforceEncryption is on for sure
			if (!gwTemp.GetAgentInfo().EncryptedChannel)
			{
				UpdateAgentEncUsecase(dnsName, AgentEncUsecase.NoSupport);
				throw new Exception(c_NoEncComunicationText);
			}
			// The probe must be closed before the encrypted connection to the same host and port
			// is opened.
			gwTemp.Close();
			
			return openAgentChannelWithAuthentication(dnsName, port, callback, options);
		}

		/// <summary>
		/// Follows the same steps as OpenChannel, but opens and closes channels through the Task
		/// wrappers below; GetAgentInfo is still a blocking call.
		/// </summary>
		public async Task<IAgentChannel> OpenChannelAsync(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options = null)
		{
			m_Logger.Debug($"event_name=openingAgentChannelAsync dnsName={dnsName} port={port}");

			if (options != null && options.IsLocalChannel)
			{
				return new LocalChannel(callback);
			}

			if (options == null)
			{
				options = OpenChannelOptions.Default;
			}

			var gwTemp = await openAgentChannelAsync(dnsName, port, callback, options).ConfigureAwait(false);
			if (!EnforceEncryption)
			{
				return gwTemp;
			}
			// EnforceEncryption is on for sure
			if (!gwTemp.GetAgentInfo().EncryptedChannel)
			{
				UpdateAgentEncUsecase(dnsName, AgentEncUsecase.NoSupport);
				throw new Exception(c_NoEncComunicationText);
			}
			await Close(gwTemp).ConfigureAwait(false);

			return await openAgentChannelWithAuthenticationAsync(dnsName, port, callback, options).ConfigureAwait(false);
		}

		/// <summary>
		/// Targets the "/v2" path with transport security, encryption and signing, and no client
		/// credential. Any exception here, whether in address building or in Open, is recorded as
		/// EncError for the host and then rethrown with c_EncriptionFailed.
		/// </summary>
		private paClientSideGatway openAgentChannelWithAuthentication(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options)
		{
			var enc = ZalriVio.Utils.AuthenticatebleBinding;
			enc.OpenTimeout = options.OpenTimeout;

			var baseUri = $"{enc.Scheme}://{dnsName}:{port}/{GetServiceName()}/v2";

			enc.Security.Mode = SecurityMode.Transport;
			enc.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
			enc.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;

			try
			{
				// The expected service identity is the fixed DNS name "cuAgent", which does not
				// depend on dnsName.
				var endpointIdentity = new DnsEndpointIdentity("cuAgent");
				var endpointAddress = new EndpointAddress(new Uri(baseUri), endpointIdentity, Array.Empty<AddressHeader>());
				var gw = new paClientSideGatway(new InstanceContext(callback), enc, endpointAddress, true);
				gw.ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
				gw.Open();
				return gw;
			}
			catch (Exception exc)
			{
				UpdateAgentEncUsecase(dnsName, AgentEncUsecase.EncError);
				throw new Exception(c_EncriptionFailed, exc);
			}
		}

		/// <summary>
		/// Opens the channel without extra security settings on the base service path; the final
		/// constructor argument is false here and true on the "/v2" path.
		/// </summary>
		private paClientSideGatway openAgentChannel(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options)
		{
			var enc = ZalriVio.Utils.AuthenticatebleBinding;
			enc.OpenTimeout = options.OpenTimeout;

			var endpointAddress = new EndpointAddress(new Uri($"{enc.Scheme}://{dnsName}:{port}/{GetServiceName()}"));

			var gw = new paClientSideGatway(new InstanceContext(callback), enc, endpointAddress, false);
			gw.Open();
			return gw;
		}

		private async Task<paClientSideGatway> openAgentChannelWithAuthenticationAsync(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options)
		{
			var enc = ZalriVio.Utils.AuthenticatebleBinding;
			enc.OpenTimeout = options.OpenTimeout;

			var baseUri = $"{enc.Scheme}://{dnsName}:{port}/{GetServiceName()}/v2";

			enc.Security.Mode = SecurityMode.Transport;
			enc.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
			enc.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;

			try
			{
				var endpointIdentity = new DnsEndpointIdentity("cuAgent");
				var endpointAddress = new EndpointAddress(new Uri(baseUri), endpointIdentity, Array.Empty<AddressHeader>());

				var gw = new paClientSideGatway(new InstanceContext(callback), enc, endpointAddress, true);
				gw.ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
					X509CertificateValidationMode.None;
				await Open(gw).ConfigureAwait(false);
				return gw;
			}
			catch (Exception exc)
			{
				UpdateAgentEncUsecase(dnsName, AgentEncUsecase.EncError);
				throw new Exception(c_EncriptionFailed, exc);
			}
		}

		private async Task<paClientSideGatway> openAgentChannelAsync(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options)
		{
			var enc = ZalriVio.Utils.AuthenticatebleBinding;
			enc.OpenTimeout = options.OpenTimeout;

			var endpointAddress = new EndpointAddress(new Uri($"{enc.Scheme}://{dnsName}:{port}/{GetServiceName()}"));

			var gw = new paClientSideGatway(new InstanceContext(callback), enc, endpointAddress, false);
			await Open(gw).ConfigureAwait(false);
			return gw;
		}

		/// <summary>
		/// Adapts the communication object's Begin/End open pattern to a Task, so callers can await
		/// it with ConfigureAwait(false).
		/// </summary>
		private static Task Open(ICommunicationObject wcf)
		{
			return Task.Factory.FromAsync(wcf.BeginOpen, wcf.EndOpen, null);
		}

		private static Task Close(ICommunicationObject wcf)
		{
			return Task.Factory.FromAsync(wcf.BeginClose, wcf.EndClose, null);
		}
		
		/// <summary>
		/// Probes an agent with a 10-second open timeout and a callback that does nothing. Any
		/// exception, including an encryption refusal under EnforceEncryption, gives false with
		/// agentInfo set to null; on success, the channel is disposed before returning.
		/// </summary>
		public bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfo agentInfo)
		{
			try
			{
				using (var _ = OpenChannel(dnsName, port, new NullCallback(), new OpenChannelOptions { OpenTimeout = TimeSpan.FromSeconds(10) }))
				{
					agentInfo = _.GetAgentInfo();
				}
				return true;
			}
			catch
			{
				agentInfo = null;
				return false;
			}
		}

		/// <summary>
		/// Same probe as the overload above, but it asks for the extended agent info.
		/// </summary>
		public bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfoEx agentInfo)
		{
			try
			{
				using (var _ = OpenChannel(dnsName, port, new NullCallback(), new OpenChannelOptions { OpenTimeout = TimeSpan.FromSeconds(10) }))
				{
					agentInfo = _.GetAgentInfoEx();
				}
				return true;
			}
			catch (Exception)
			{
				agentInfo = null;
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Supplies the path segment used in both the plain URI and the "/v2" URI; a derived class
		/// can override it to target another service.
		/// </summary>
		protected virtual string GetServiceName()
		{
			return "cuAgent";
		}

		/// <summary>
		/// Callback handed to probe channels, which only need agent info. Requests from the server
		/// get fixed replies: upload and telemetry report failure, configuration pull returns null,
		/// and QueryCallback echoes its message.
		/// </summary>
		protected class NullCallback : IpaClientCallBack
		{
			public void GetComputerSnapshot(CalnoRix.ZalriVio.Communication.Data.ComputerSnapshot snapshot)
			{ }

			public void GetRecordsEvents(CalnoRix.ZalriVio.Communication.Data.RecordEventCollection eventsCollection)
			{ }

			public bool IsAlive()
			{
				return true;
			}

			public ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse UploadAgentDataRequest(ChangeLogLevelRemediation.DataStructure.UploadAgentDataMessage message)
			{
				return new ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse() { Success = false };
			}

			public ChangeLogLevelRemediation.DataStructure.TelemetryReportResponse SubmitTelemetryReport(ChangeLogLevelRemediation.DataStructure.TelemetryReport report)
			{
				return new ChangeLogLevelRemediation.DataStructure.TelemetryReportResponse() { Success = false, ErrorMessage = "Null callback does not support telemetry reporting" };
			}

			public List<CalnoRix.ZalriVio.AgentConfiguration.AgentConfigurationUpdateModule> PullAgentConfigurations(CalnoRix.ZalriVio.AgentConfiguration.AgentConfigurationLatestUpdateModule latestUpdates)
			{
				return null;
			}

			public paServerMessage QueryCallback(paServerMessage message)
			{
				return message;
			}

			public void RecieveServerMessage(paServerMessage message)
			{ }
			public void ReciveActionMessage(CalnoRix.ZalriVio.Instructions.paAction oActionMessage)
			{ }

			public void ReciveActionStatus(CalnoRix.ZalriVio.Instructions.paAction oActionResponse)
			{ }
		}

		#region Connection constrains

		public IConnectionUserIdentityProvider UserIdentity { get; private set; }
		public IAgentConnectionRestrictionValidator RestrictionValidator { get; private set; }
		public IConnectionPermissionEvaluator ConnectionPermissionsEvaluator { get; private set; }
		#endregion

		#region Reporting
		/// <summary>
		/// Counters shared by the stat model and the update methods. Integer fields are changed
		/// only through Interlocked, so concurrent connections can update them without a lock.
		/// </summary>
		private class AgentStats
		{
			public int NoSupportCount;
			public int EncDisabledCount;
			public int EncSuccessCount;
			public int EncErrorCount;
			public VersionDistribution NetFxDistribution = new VersionDistribution(ZalriVio.Utils.NetVersionsCount);
			public VersionDistribution NetCoreDistribution = new VersionDistribution(ZalriVio.Utils.CoreVersionsCount, ZalriVio.Utils.CoreVersions);
		}

		/// <summary>
		/// Fixed-size array of counters, one slot per version code.
		/// </summary>
		private class VersionDistribution
		{
			private int[] m_counter;
			private string[] m_counterNames;

			public VersionDistribution(int size, string[] cnames = null)
			{
				m_counter = new int[size];
				m_counterNames = cnames;
			}

			/// <summary>
			/// Codes outside the array are silently ignored; with size 3, index 3 or -1 changes
			/// nothing.
			/// </summary>
			public void IncrementVersion(int index)
			{
				if (index < 0 || index >= m_counter.Length)
				{
					return;
				}

				Interlocked.Increment(ref m_counter[index]);
			}

			public void DecrementVersion(int index)
			{
				if (index < 0 || index >= m_counter.Length)
				{
					return;
				}

				Interlocked.Decrement(ref m_counter[index]);
			}

			/// <summary>
			/// Lists only slots with a positive count, as "key:count" joined by commas. A slot's
			/// key is its name when a name exists for that index, otherwise its number. For
			/// example, counters [0,3,1] with no names give "1:3,2:1".
			/// </summary>
			public string BuildSummary()
			{
				System.Text.StringBuilder csv = new System.Text.StringBuilder();
				for (int i = 0; i < m_counter.Length; i++)
				{
					if (m_counter[i] > 0)
					{
						if (csv.Length > 0) csv.Append(',');
						var key = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
						if (m_counterNames != null && i < m_counterNames.Length)
						{
							key = m_counterNames[i];
						}
						csv.Append(key + ":" + m_counter[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				return csv.ToString();
			}
		}

		private AgentStats live;

		/// <summary>
		/// The getter lambdas run each time the stat is reported, so they return current counts
		/// rather than values at build time.
		/// </summary>
		private void initReporting()
		{
			var statReport = new ModelBuilder<AgentStats>()
				.Module("agents")
				.AppendKeyValue("enc", m => EnforceEncryption ? 1 : 0)
				.AppendKeyValue("enc_na", m => m.NoSupportCount)
				.AppendKeyValue("enc_off", m => m.EncDisabledCount)
				.AppendKeyValue("enc_on", m => m.EncSuccessCount)
				.AppendKeyValue("enc_err", m => m.EncErrorCount)
				.AppendKeyValue("netfx", m => m.NetFxDistribution.BuildSummary())
				.AppendKeyValue("netcore", m => m.NetCoreDistribution.BuildSummary())
				.BuildStatModel();

			// The model's own state object becomes live, so updates made here are the values that
			// get reported.
			live = statReport.State;

			// Without a stats controller the counters are still kept, but nothing is registered to
			// report them.
			var stats = ServiceDirector.TryGetService<IStatsController>();
			if (stats != null)
			{
				stats.AddStat(statReport);
			}
		}

		/// <summary>
		/// connected true adds one to the slot for netFxCode; false removes one. Callers must pair
		/// the two calls so the counts stay balanced.
		/// </summary>
		public void UpdateNetFxDistribution(int netFxCode, bool connected)
		{
			if (connected)
			{
				live.NetFxDistribution.IncrementVersion(netFxCode);
			}
			else
			{
				live.NetFxDistribution.DecrementVersion(netFxCode);
			}
		}

		/// <summary>
		/// Each host adds to exactly one outcome counter. A change moves that host's count from the
		/// old bucket to the new one: host A recorded NoSupport and then EncError gives NoSupport
		/// 1→0 and EncError 0→1. Recording the same outcome again changes nothing.
		/// </summary>
		public void UpdateAgentEncUsecase(string dnsName, AgentEncUsecase usecase)
		{
			AgentEncUsecase prev;
			bool hasPrevUsecase = false;
			lock (m_AgentsUsecase)
			{
				hasPrevUsecase = m_AgentsUsecase.TryGetValue(dnsName, out prev);
				if (hasPrevUsecase && prev == usecase)
				{
					// Same value, no need to update stats
					return;
				}

				m_AgentsUsecase[dnsName] = usecase;
			}

			// The previous outcome is decremented after the lock is released; only the dictionary
			// needs the lock.
			if (hasPrevUsecase)
			{
				agentStatsDec(prev);
			}

			switch (usecase)
			{
				case AgentEncUsecase.NoSupport:
					Interlocked.Increment(ref live.NoSupportCount);
					break;
				case AgentEncUsecase.EncDisabled:
					Interlocked.Increment(ref live.EncDisabledCount);
					break;
				case AgentEncUsecase.EncSuccess:
					Interlocked.Increment(ref live.EncSuccessCount);
					break;
				case AgentEncUsecase.EncError:
					Interlocked.Increment(ref live.EncErrorCount);
					break;
			}
		}

		/// <summary>
		/// Reverses the increment that UpdateAgentEncUsecase made for the given outcome.
		/// </summary>
		private void agentStatsDec(AgentEncUsecase prev)
		{
			switch (prev)
			{
				case AgentEncUsecase.NoSupport:
					Interlocked.Decrement(ref live.NoSupportCount);
					break;
				case AgentEncUsecase.EncDisabled:
					Interlocked.Decrement(ref live.EncDisabledCount);
					break;
				case AgentEncUsecase.EncSuccess:
					Interlocked.Decrement(ref live.EncSuccessCount);
					break;
				case AgentEncUsecase.EncError:
					Interlocked.Decrement(ref live.EncErrorCount);
					break;
			}
		}

		/// <summary>
		/// Forgets the listed hosts and takes each one's outcome out of its counter. Names that
		/// were never recorded are skipped, and decrements happen after the lock is released.
		/// </summary>
		public void CleanAgentsStats(IEnumerable<string> agentDNSNames)
		{
			List<AgentEncUsecase> removed = new List<AgentEncUsecase>();
			lock (m_AgentsUsecase)
			{
				foreach (var agentDNSname in agentDNSNames)
				{
					if (m_AgentsUsecase.TryGetValue(agentDNSname, out var prev))
					{
						m_AgentsUsecase.Remove(agentDNSname);
						removed.Add(prev);
					}
				}
			}
			removed.ForEach(agentStatsDec);
		}

		/// <summary>
		/// Works like UpdateNetFxDistribution, but on the .NET Core distribution, whose slots are
		/// reported by name.
		/// </summary>
		public void UpdateNetCoreDistribution(int netCore, bool connected)
		{
			if (connected)
			{
				live.NetCoreDistribution.IncrementVersion(netCore);
			}
			else
			{
				live.NetCoreDistribution.DecrementVersion(netCore);
			}
		}
		#endregion
	}
}
