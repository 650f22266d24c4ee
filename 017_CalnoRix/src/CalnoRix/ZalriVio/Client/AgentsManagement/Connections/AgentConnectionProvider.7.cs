/*
 * Pushes agent configuration over RPC channels. When a connection is established,
 * ProcessNewConnectionAsync registers it and then sends the branch name, event-log, load-time and
 * client-metrics settings held in fields. The public setters first overwrite those fields and then
 * push the new value to every connection returned by ForEachValidConnectionAsync, so connections
 * opened later pick up the same stored values. InitializeAgentChannelAsync fetches agent info and
 * opens the connection's channel, using either plain channel info or info carrying a key-exchanged
 * encryptor.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.ClientMetrics;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
	/// <summary>
	/// Provides a connection to the agent providing an IAgentChannel that is used to invoke RPC methods on the agent.
	/// </summary>
	public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
	{
		/// <summary>
		/// Sends agent config when new connection established.
		/// </summary>
		private async Task ProcessNewConnectionAsync(AgentConnection newConnection)
		{
			var connection = newConnection.Connection;

			// The request carries the current settings version, so the agent can report in its
			// response whether it needs the branch name configuration.
			var registerRequest = new RegisterRequest
			{
				BranchNameVerison = settings.SettingsVersion,
				CustomFields = new CustomFieldsCollection(),
				StartMonitoring = true
			};

			log.Debug($"Connection Id '{connection.Id}' Before register snapshot.");
			// The register round trip is timed and logged at debug level around the await, as are
			// the later pushes.
			var sw = Stopwatch.StartNew();
			var response = await connection.Register(registerRequest);
			sw.Stop();
			log.Debug($"Connection Id '{connection.Id}' After register snapshot. Elapsed time: {sw.ElapsedMilliseconds}ms");

			// Permissions are evaluated only after registration has completed, and only when a
			// monitoring model has been set.
			if (_monitoringConfigurationModel != null)
			{
				_monitoringConfigurationModel.EvaluateConnectionPermission(connection);
			}

			// The branch name configuration is sent only when the agent's register response asks
			// for it.
			if (response.SendNewBranchNameConfig)
			{
				log.Debug($"Connection Id '{connection.Id}' Before set Branch Name.");
				sw = Stopwatch.StartNew();
				var setBranchNameRequest = CreateSetBranchNameRequest();
				await connection.Channel.SendNewBranchNameVersion(setBranchNameRequest);
				sw.Stop();
				log.Debug($"Connection Id '{connection.Id}' After set Branch Name. Elapsed time: {sw.ElapsedMilliseconds}ms");
			}

			AgentEventLogSettingsModel agentEventLogConfiguration = this.agentEventLogSettings;

			// A new settings object is filled from the stored model on every new connection, so
			// the connection receives whatever model was last set.
			var agentEventLogSettings = new AgentEventLogSettings();
			AgentEventLogSettingsLegacyExtension.FillFromModel(agentEventLogConfiguration, agentEventLogSettings);

			if (null != agentEventLogSettings)
			{
				log.Debug($"Connection Id '{connection.Id}' Before set Agent Config.");
				sw = Stopwatch.StartNew();
				await connection.Channel.SetAgentConfig(agentEventLogSettings);
				sw.Stop();
				log.Debug($"Connection Id '{connection.Id}' After set Agent Config. Elapsed time: {sw.ElapsedMilliseconds}ms");
			}
			AppLoadTimeMonitoringConfig alt = this.appLoadTimeMonitoringConfig;
			if (null != alt)
			{
				log.Debug($"Connection Id '{connection.Id}' Before set ALT Config.");
				sw = Stopwatch.StartNew();
				await connection.Channel.SetLoadTimeMonitoringConfig(alt);
				sw.Stop();
				log.Debug($"Connection Id '{connection.Id}' After set ALT Config. Elapsed time: {sw.ElapsedMilliseconds}ms");
			}

			// The pattern match also skips the push when no client metrics config is stored; only
			// the Enabled flag is forwarded.
			if (Utils.IsClientMetricSupported(connection.AgentVersion) && this.clientMetricsConfig is ClientMetricsConfig clientMetricsConfig)
			{
				log.Debug($"Connection Id '{connection.Id}' Before set client metrics Config.");
				sw = Stopwatch.StartNew();
				await connection.Channel.SetClientMetricsSettings(new CalnoRix.ZalriVio.ClientMetrics.ClientMetricsSettings
				{
					Enabled = clientMetricsConfig.Enabled,
				});
				sw.Stop();
				log.Debug($"Connection Id '{connection.Id}' After set client metrics Config. Elapsed time: {sw.ElapsedMilliseconds}ms");
			}
		}

		private async Task ApplyNewSessionBranchNameAsync(AgentConnection connection)
		{
			// Exceptions are logged rather than rethrown, so a failure on one connection does not
			// fault the task this method returns.
			try
			{
				var connectionsClientVersionRequest = new NotifyOnNewBranchNameVersionRequest
				{
					NewBranchVersion = settings.SettingsVersion
				};
				var getClientConfigVersionResponse = await connection.Channel.NotifyOnNewBranchNameVersion(connectionsClientVersionRequest);

				if (getClientConfigVersionResponse.SendNewConfig)
				{
					var setBranchNameRequest = CreateSetBranchNameRequest();
					await connection.Channel.SendNewBranchNameVersion(setBranchNameRequest);
				}
			}
			catch (Exception e)
			{
				log.Error("can't apply new session branch", e);
			}
		}

		/// <summary>
		/// Updated the monitoring configuration model. All the active connections apply the new configuration in the first attempt and all the new connections apply it at the time of established connection.
		/// </summary>
		/// <param name="monitoringConfigurationModel">The monitoring configuration model to use from now on.</param>
		public async Task SetMonitoringConfigurationModelAsync(IMonitoringConfigurationModel monitoringConfigurationModel)
		{
			// A null model is ignored: the previous settings stay in place and nothing is pushed.
			if (monitoringConfigurationModel == null)
			{
				return;
			}

			// The field is replaced before the loop, so connections registering during the push
			// already use the new settings version.
			settings = monitoringConfigurationModel;
			await ForEachValidConnectionAsync(ApplyNewSessionBranchNameAsync);
		}

		public async Task AlertEvaluationTemplateUpdatedAsync(AppLoadTimeMonitoringConfig appLoadTimeSettings)
		{
			this.appLoadTimeMonitoringConfig = appLoadTimeSettings;
			await ForEachValidConnectionAsync(async con =>
			{
				await con.Channel.SetLoadTimeMonitoringConfig(appLoadTimeSettings);
			});
		}
		public async Task SetAgentEventLogConfigurationModelAsync(AgentEventLogSettingsModel agentEventLogSettings)
		{
			this.agentEventLogSettings = agentEventLogSettings;
			// The model is converted once, and that single object is sent to every connection.
			AgentEventLogSettings s = new AgentEventLogSettings();
			AgentEventLogSettingsLegacyExtension.FillFromModel(this.agentEventLogSettings, s);

			await ForEachValidConnectionAsync(async con =>
			{
				await con.Channel.SetAgentConfig(s);
			});
		}

		/// <summary>
		/// Requests the agent information on the given channel and attaches the resulting channel information to the connection.
		/// </summary>
		/// <param name="state">The connection.</param>
		/// <param name="channel">The IAgentChannel on which to request the information</param>
		/// <returns></returns>
		private async Task InitializeAgentChannelAsync(AgentConnection state, IAgentChannel channel)
		{
			var agentInfo = await channel.GetAgentInfoAsync();
			SetConnectionAgentInfo(state, agentInfo);
			// The agent version is recorded on the connection state right after the info request.
			state.AgentVersion = agentInfo.Version;
			var userInfo = GetCurrentUserInfo();

			AgentChannelInfo channelInfo;
			// An empty certificate mode means no key exchange takes place; any other value routes
			// through ExchangeKeysAsync.
			if (string.IsNullOrEmpty(agentInfo.ClientCertificateMode))
			{
				channelInfo = CreateAgentChannelInfo(state, channel, agentInfo, userInfo);
			}
			else
			{
				channelInfo = await ExchangeKeysAsync(channel, agentInfo, userInfo);
			}

			// The channel is opened only after the channel info exists, so if the key exchange
			// throws, the channel is never opened.
			state.OpenChannel(channelInfo);
		}

		/// <summary>
		/// Exchanges a session key with the agent and builds the channel information with the resulting encryptor.
		/// </summary>
		private async Task<AgentChannelInfo> ExchangeKeysAsync(IAgentChannel channel, cuAgentInfo agentInfo, paUserInfo user)
		{
			var request = new ExchangeKeyRequest
			{
				PublicKey = clientCertificateProvider.KeyExchangePublicKey,
				KeySize = clientCertificateProvider.KeyExchangeKeySize,
				UserInfo = user
			};

			var response = await channel.ExchangeKey(request);
			// A failed exchange throws with the agent's message, and the exception propagates out
			// of InitializeAgentChannelAsync.
			if (!response.Success)
			{
				throw new Exception(response.ErrorMessage);
			}

			// The agent returns the session key as Base64, and the certificate provider decrypts
			// it.
			byte[] blob = Convert.FromBase64String(response.Blob);
			byte[] sessionKey = clientCertificateProvider.DecryptSessionKey(blob);
			string sessionId = response.SessionId;

			// The session key is split with the first 16 bytes as the key and the next 8 as the
			// IV. For a 32-byte session key, bytes 0–15 become the key, 16–23 the IV, and 24–31
			// are unused. A key shorter than 24 bytes makes Array.Copy throw.
			byte[] key = new byte[16];
			byte[] iv = new byte[8];
			Array.Copy(sessionKey, key, 16);
			Array.Copy(sessionKey, 16, iv, 0, 8);

			// The same encryptor instance is assigned to both Encryptor and SymmetricEnryptor
			// below.
			var encryptor = new paSymmetricEncryptor(key, iv)
			{
				SessionId = sessionId
			};

			return new AgentChannelInfo
			{
				AgentInfo = agentInfo,
				Channel = channel,
				Encryptor = encryptor,
				FrameworkVersion = GetFrameworkVersion(agentInfo),
				UserInfo = user,
				ClientCertificatePolicy = agentInfo.ClientCertificateMode,
				SymmetricEnryptor = encryptor
			};
		}

		private async Task TerminateExtensionInformationSourceAsync(string extensionSource)
		{
			// Without an extension provider, terminating a source is a no-op.
			if (this.extensionProvider == null)
			{
				return;
			}

			await this.extensionProvider.TerminateExtensionInformationSource(extensionSource);
		}
	}
}
