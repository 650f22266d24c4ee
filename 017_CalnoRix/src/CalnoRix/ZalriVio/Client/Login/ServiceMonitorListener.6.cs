/*
 * Two async methods of the listener's partial class apply monitor settings. AutoRemediate checks a
 * request for three kinds of repair: proxy credentials, key chain merge, and credentials that
 * failed to sync. It collects their results in one MonitorCachedSettings, reports a "health" stats
 * event, refreshes settings only if a repair applied, and then calls EnsureSessionStarted.
 * CacheMonitorSettings applies a settings object in turn: site id, key chain items, in-scope
 * domain identities, advanced settings, proxy and its password. It then saves private
 * configuration and updates the online and install-mark metadata. Both methods share the siteId
 * field and errorsBuffer.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Timers;

using CalnoRix.Communication;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;

using CalnoRix.ZalriVio.Stats;

using CalnoRix.ZalriVio.Instructions;

using log4net;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.ServiceModel;
using System.Threading;
using System.Net.Security;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client.Login
{
	public partial class ServiceMonitorListener : IDisposable
	{
		private async Task AutoRemediate(AutoRemediationRequest request)
		{
			MonirtorErrorsInfo monirtorErrorsInfo = this.errorsBuffer.GetMonitorErrorsInfo();
			// Indexes the given items by Id; ToDictionary throws on a duplicate Id or a null item
			// collection.
			Dictionary<string, MonitorKeyChainItem> source = request.MonitorKeyChainItems.ToDictionary((MonitorKeyChainItem x) => x.Id, (MonitorKeyChainItem x) => x);
			PrivateConfigurationSettings privateSettings = this.GetPrivateSettings();
			// Stays null when no private settings exist, and is passed on as null to the sync and
			// merge calls.
			Collection<MonitorKeyChainItem> collection = (privateSettings != null) ? privateSettings.MonitorKeyChainItems : null;
			// flag5, flag6 and flag7 record the proxy, key chain and failed-credential repairs,
			// matching the stats fields proxy_update, ad_update and creds_update.
			bool flag5 = false;
			bool flag6 = false;
			bool flag7 = false;
			MonitorCachedSettings monitorCachedSettings = new MonitorCachedSettings();
			// Proxy credentials are resynced on a buffered proxy error or on changed proxy
			// settings. The log line shows only the buffer flag, so a sync triggered by a settings
			// change logs False.
			if (monirtorErrorsInfo.HasProxyError || this.HasProxySettingsChanged(request.SiteId, request.ProxySettingsBySite, request.OrgId))
			{
				ServiceMonitorListener.remediationLogger.Info(string.Format("Proxy errors detected. Cred error: {0}.", monirtorErrorsInfo.HasProxyError));
				this.SyncMonitorCredentials(request.SiteId, source, request.ProxySettingsBySite, collection, request.OrgId.ToString(), monitorCachedSettings);
				flag5 = true;
			}
			if (this.consoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
			{
				IEnumerable<MonitorKeyChainItem> enumerable;
				// The merge is attempted only once public configuration is loaded, and its merged
				// items go into the cached settings.
				if (ServiceMonitorListener.TryMergeKeyChainItems(request.MonitorKeyChainItems, privateSettings, out enumerable))
				{
					ServiceMonitorListener.remediationLogger.Info("AD errors detected.");
					ServiceMonitorListener.UpdateCachedSettings(request.MonitorDomainIdentities, enumerable, monitorCachedSettings);
					flag6 = true;
				}
			}
			// flag7 is set even when public configuration is not loaded, so it can be true while
			// the merge below is skipped.
			flag7 = (request.UpToDateFailedToSyncCreds != null && request.UpToDateFailedToSyncCreds.Count<MonitorKeyChainItem>() > 0);
			if (this.consoleEngine.PublicConfiguration.IsPublicConfigurationLoaded && flag7)
			{
				this.MergeKeyChainItems(collection, request.UpToDateFailedToSyncCreds, monitorCachedSettings);
			}
			// Any exception while reporting stats is only logged, so remediation still continues
			// to the refresh.
			try
			{
				IStatsController controller = StatsController.GetController();
				if (controller != null)
				{
					Tuple<string, object>[] arguments = new Tuple<string, object>[]
					{
						Tuple.Create<string, object>("console", request.ConsoleId),
						Tuple.Create<string, object>("remote", this.GetClientAddress()),
						Tuple.Create<string, object>("ad_update", flag6),
						Tuple.Create<string, object>("creds_update", flag7),
						Tuple.Create<string, object>("proxy_update", flag5),
						Tuple.Create<string, object>("monitor_site", this.siteId),
						Tuple.Create<string, object>("given_keys", ServiceMonitorListener.GetKeyChainIds(source.Values)),
						Tuple.Create<string, object>("monitor_keys", ServiceMonitorListener.GetKeyChainIds(KeyChainFactory.Instance?.GetKeyChains(KeyChainSource.Monitor)
						.SelectMany((CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChain c) => c.GetItems()))),
						Tuple.Create<string, object>("failed_sync_keys", flag7 ? ServiceMonitorListener.GetKeyChainIds(request.UpToDateFailedToSyncCreds) : null),
						Tuple.Create<string, object>("proxies", (request.ProxySettingsBySite != null) ? request.ProxySettingsBySite.Select((KeyValuePair<string, CalnoRix.Communication.ProxySettings> pr) => string.Format("[{0}]: [{1}]", pr.Key, (pr.Value != null) ? pr.Value.ToSxString() : null)).ToArray<string>() : null)
					};
					controller.ReportEvent("AutoRemediate", "health", null, arguments);
				}
			}
			catch (Exception ex)
			{
				ServiceMonitorListener.errorLog.Error(ex);
			}
			// The refresh runs only if a repair was made, while EnsureSessionStarted runs either
			// way.
			if (flag6 || flag5 || flag7)
			{
				await this.RefreshSettingsAsync(monitorCachedSettings, flag5, flag6, flag7);
			}
			this.EnsureSessionStarted();
		}

		private async Task CacheMonitorSettings(MonitorCachedSettings settings, bool installMark)
		{
			// siteId is set before the try block, so it changes even when applying the settings
			// fails.
			this.siteId = ((settings != null) ? settings.SiteId : null);
			try
			{
				this.FilterCachedSettings(settings);
				MonitorMetadata monitorMetadata = ServiceMonitorInfo.Provider.GetMetadata();
				monitorMetadata.SiteId = ((settings != null) ? settings.SiteId : null);
				ServiceMonitorInfo.Provider.SetServiceMonitorInfo(monitorMetadata);
				await this.SetKeyChainItemsAsync((settings != null) ? settings.MonitorKeyChainItems : null, true);
				if (settings.AllIdentities != null)
				{
					// Keeps the first identity per domain name, keyed case-insensitively.
					Dictionary<string, MonitorDomainIdentity> _identities = (from p in settings.AllIdentities
					group p by p.DomainName into p
					select p).ToDictionary((IGrouping<string, MonitorDomainIdentity> p) => p.Key, (IGrouping<string, MonitorDomainIdentity> p) => p.First<MonitorDomainIdentity>(), StringComparer.OrdinalIgnoreCase);
					// Narrows the set to in-scope domains. Existing identities whose domain is not
					// in that set are then removed.
					_identities = _identities.Values.Where(new Func<MonitorDomainIdentity, bool>(this.IsDomainInScope)).ToDictionary((MonitorDomainIdentity p) => p.DomainName, StringComparer.OrdinalIgnoreCase);
					(from p in this.GetDomainIdentities()
					group p by p.DomainName into p
					select p).ToDictionary((IGrouping<string, MonitorDomainIdentity> p) => p.Key, (IGrouping<string, MonitorDomainIdentity> p) => p.First<MonitorDomainIdentity>(), StringComparer.OrdinalIgnoreCase).Values.Where((MonitorDomainIdentity p) => !_identities.ContainsKey(p.DomainName)).ForEach(new Action<MonitorDomainIdentity>(this.RemoveDomainIdentity));
				}
				this.ApplyAgentAdvancedSettings(settings.AgentAdvancedSettings);
				// Only authenticated HTTP proxies get a password, read from the primary chain by
				// CredentialsKey. If no item is found, the password is left unchanged.
				if (settings.ProxySettings != null && settings.ProxySettings.eProxyType == ProxyType.eHTTP && settings.ProxySettings.bRequiresAuthentication)
				{
					KeyChainItem item;
					if ((item = KeyChainFactory.PrimaryChain.GetItem(settings.ProxySettings.CredentialsKey)) != null)
					{
						settings.ProxySettings.SetPassword(item.getClearTextPassword());
					}
				}
				if (settings.Mak != null)
				{
					// The Mak value is stored only when the settings carry one.
					ServiceMonitorListener.SaveProtectedRegistryValue("Mak", settings.Mak);
				}
				this.SetMonitorProxy(settings.ProxySettings);
				// Saving comes after the proxy is set, so the saved private configuration includes
				// it.
				this.consoleEngine.ConfigurationManager.SavePrivateConfiguration();
				MonitorMetadata monitorMetadata2 = ServiceMonitorInfo.Provider.GetMetadata();
				string primaryDomainIdentity;
				primaryDomainIdentity = monitorMetadata2.PrimaryDomainIdentity;
				bool flag2;
				// Primary identity is supported only in MSP mode with a current private-cloud
				// session.
				if (monitorMetadata2.IsMspMode)
				{
					ZalriVioSession current = ZalriVioSession.Current;
					flag2 = (current != null && current.IsPrivateCloud);
				}
				else
				{
					flag2 = false;
				}
				bool supportPrimaryIdentity = flag2;
				ServiceMonitorListener.connectionLogger.Debug(string.Format("CacheMonitorSettings() supportPrimaryIdentity={0}", supportPrimaryIdentity));
				// An offline monitor with primary identity support is prepared for going online.
				// Otherwise a set InstallMark marks it online and replaces the mark with the
				// installMark argument.
				if (!monitorMetadata2.IsOnline && supportPrimaryIdentity)
				{
					this.PrepareDomainForOnline(settings, primaryDomainIdentity, monitorMetadata2);
				}
				else if (monitorMetadata2.InstallMark)
				{
					monitorMetadata2.IsOnline = true;
					monitorMetadata2.InstallMark = installMark;
					ServiceMonitorInfo.Provider.SetServiceMonitorInfo(monitorMetadata2);
				}
			}
			catch (Exception e)
			{
				// The error is written to the event log and rethrown, so callers still see the
				// failure.
				EventLog.WriteEntry("BelmeZoEngine", sxEventLog.GetExceptionDescription(e, true), EventLogEntryType.Error, 1102);
				throw;
			}
			finally
			{
				// Shared-credential errors are cleared whether the apply succeeded or failed.
				this.errorsBuffer.RemoveByType(eErrorStatus.SharedCredentials);
				this.errorsBuffer.RemoveByType(eErrorStatus.MonitorSharedCredentials);
			}
		}
	}
}
