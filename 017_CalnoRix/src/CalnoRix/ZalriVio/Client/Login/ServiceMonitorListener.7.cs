namespace CalnoRix.ZalriVio.Client.Login
{
   using System;
   using System.Reflection;
   using System.IO;
   using System.Collections.ObjectModel;
   using System.Collections.Generic;
   using System.Linq;
   using System.Diagnostics;
   using CalnoRix.ZalriVio.Client.SplunkEvent;
   using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
   using CalnoRix.ZalriVio.CoreAdapter;
   using CalnoRix.ZalriVio.CoreComponents;
   using CalnoRix.General.Exceptions;
   using CalnoRix.Licensing;
   using CalnoRix.SmartXUIControls.Login;
   using CalnoRix.Controls.Login;
   using CalnoRix.ZalriVio.Client.Contracts;
   using CalnoRix.ZalriVio.Client.Commands;
   using static CalnoRix.ZalriVio.Client.Utilities;
   using CalnoRix.ZalriVio.Client.Collections;
   using CalnoRix.ZalriVio.Client.Credentials;
   using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
   using CalnoRix.SmartXUIControls.Common;
   using CalnoRix.SmartXUIControls.Login.WcfMonitorServices;
   using System.Threading.Tasks;
   using CalnoRix.Core.CalnoRix.Crypto;
   using global::ZalriVio.ConfigurationModels.Models.SharedCredentials;
   public partial class ServiceMonitorListener : IDisposable
   {
      /// <summary>
      /// Applies cached monitor settings; each flag gates one section, while filtering, keychain
      /// items and saving always run.
      /// </summary>
      private async Task SetMonitorSettings(MonitorCachedSettings monitorCachedSettings, bool applyPrimaryDomain, bool adUpdated, bool applySharedCredentials)
      {
         try
         {
            this.FilterCachedSettings(monitorCachedSettings);
            // Passing false only adds or updates items, so cached settings never prune existing
            // keychain entries.
            await this.SetKeyChainItemsAsync(monitorCachedSettings.MonitorKeyChainItems, false);

            if (applyPrimaryDomain)
            {
               // Keeps the first identity per FQDN, compared case-insensitively, then keeps those
               // whose domain connection applied; the resulting dictionary is not read afterwards.
               var monitorSettingsDataGrouppedByFQDN = monitorCachedSettings.AllIdentities.GroupBy(setting => setting.ComputerDomainFQDN).ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase).Values.Where(this.TryApplyDomainConnection).ToDictionary(identity => identity.ComputerDomainFQDN, StringComparer.OrdinalIgnoreCase);
               // Cleared only after all connections were tried, even if some failed to apply.
               this.errorsBuffer.RemoveByType(eErrorStatus.PrimaryDomain);
            }

            if (adUpdated)
            {
               // The proxy goes to both the running monitor and the private config, so it persists
               // on the save below.
               this.SetMonitorProxy(monitorCachedSettings.ProxySettings);
               this.consoleEngine.ConfigurationManager.PrivateConfig.CommonPrivateConfig.ProxySettings = monitorCachedSettings.ProxySettings;
               this.errorsBuffer.RemoveByType(eErrorStatus.Proxy);
            }

            if (applySharedCredentials)
            {
               // Both the plain and the sync error entries are cleared for both shared-credential
               // error types.
               this.errorsBuffer.RemoveByType(eErrorStatus.SharedCredentials);
               this.errorsBuffer.RemoveSyncErrorByType(eErrorStatus.SharedCredentials);
               this.errorsBuffer.RemoveByType(eErrorStatus.MonitorSharedCredentials);
               this.errorsBuffer.RemoveSyncErrorByType(eErrorStatus.MonitorSharedCredentials);
            }

            this.consoleEngine.ConfigurationManager.SavePrivateConfiguration();
         }
         catch (Exception exc)
         {
            // Logged to the Windows event log before rethrowing so the failure is recorded even if
            // the caller swallows it.
            EventLog.WriteEntry("BelmeZoEngine", CalnoRix.General.sxEventLog.GetExceptionDescription(exc, true), EventLogEntryType.Error, 1102);
            throw;
         }
      }

      /// <summary>
      /// Set Configuration settings from the cached configuration file
      /// </summary>
      private async Task SetPrivateSettings(PrivateConfigurationSettings monitorSettingsConfiguration)
      {
         try
         {
            errorLog.Warn("start SetPrivateSettings ");

            //Clean all the shared credentials before working again 
            this.errorsBuffer.RemoveByType(eErrorStatus.SharedCredentials);
            // Cleared before applying, so any shared-credential errors left afterwards come from
            // this run.
            this.errorsBuffer.RemoveByType(eErrorStatus.MonitorSharedCredentials);

            this.SyncDomainConnections(monitorSettingsConfiguration.AllIdentities);

            // Passing true also prunes stored items that are missing from this configuration.
            await this.SetKeyChainItemsAsync(monitorSettingsConfiguration.MonitorKeyChainItems, true);

            this.ReplaceAutomaticExportConfigs(monitorSettingsConfiguration.ExportConfigCollection.Deserialize());

            // The report export path and its keychain item are taken from the schedule export
            // parameters.
            this.consoleEngine.ConfigurationManager.PrivateConfig.ReportsDirectory = monitorSettingsConfiguration.ScheduleExportParams.Path;
            this.consoleEngine.ConfigurationManager.PrivateConfig.ReportKeyChainItem = monitorSettingsConfiguration.ScheduleExportParams.KeyChainId;

            // Set SMTP from configuration
            foreach (LocalSMTPServerSettings credentialEntry in monitorSettingsConfiguration.SMTPServerSettingsCollection)
            {
               // A failure on one SMTP entry is logged and the loop goes on to the next entry.
               try
               {
                  // Skip Anonymous configuration
                  if (credentialEntry.SendAnonymous)
                     continue;

                  // Skip Missing credential configuration
                  if (string.IsNullOrEmpty(credentialEntry.CredentialKey))
                     continue;

                  //Add the credentials to the keychain
                  CreateKeyChainItem(credentialEntry.CredentialKey, credentialEntry.UserName, credentialEntry.UserDomainFQDN,
                     credentialEntry.CredentialFriendlyName,
                     credentialEntry.Password.GetSecureString());
               }
               catch (Exception exc)
               {
                  errorLog.Error("Unexpected error occurred during Add Or Edit Credentials for SMTP.", exc);
               }
            }

            // Stored only after the keychain and SMTP steps, so a throw earlier leaves the
            // configuration section unchanged.
            this.consoleEngine.ConfigurationManager.SetConfigurationSectionPrivateConfiguration(monitorSettingsConfiguration);

            this.ApplyAgentAdvancedSettings(monitorSettingsConfiguration.AgentAdvancedSettings);
            this.consoleEngine.ConfigurationManager.SavePrivateConfiguration();
         }
         catch (Exception exc)
         {
            errorLog.Error("Unexpected error occurred in SetPrivateSettings.", exc);
            // Wrapped so callers see one exception type, with the cause kept as the inner
            // exception.
            throw new Exception("Error during set private settings of the monitor.", exc);
         }
      }


      /// <summary>
      /// Writes every item to its keychain and, when clean is set, prunes shared-source keychain
      /// items; a null collection does nothing.
      /// </summary>
      private async Task SetKeyChainItemsAsync(Collection<MonitorKeyChainItem> credentialsCollection, bool clean)
      {
         if (null == credentialsCollection)
            return;

               var credentials_only = new Dictionary<string, MonitorKeyChainItem>();
               foreach (var c in credentialsCollection)
               {
                  // If a KeyChainId repeats, the last item wins for the pruning lookup, although
                  // every duplicate is still applied.
                  credentials_only[c.KeyChainId] = c;
                  errorLog.Warn("SetPrivateSettings:Adding cred:" + c.FriendlyName);
                  ApplyKeyChainItem(c);
                if (c.IsShared)
                {
                    // Shared items are written a second time, into the primary chain.
                    ApplyKeyChainItem(c, KeyChainFactory.PrimaryChain);
                }
               }
            if (clean)
            {
                var validIds = new List<string>();
                foreach (KeyChain keyChain in KeyChainFactory.Instance.GetKeyChains(KeyChainSource.SHARED))
                {
                    foreach (KeyChainItem current in keyChain.GetItems())
                    {
                        // An item is removed if neither the collection nor an AD connection knows
                        // its key, or if the collection knows it but its shared flag differs from
                        // the keychain's and the keychain is not local.
                        if (credentials_only.ContainsKey(current.Key) || null != FindADConnection(current))
                        {
                            if (!credentials_only.ContainsKey(current.Key))
                            {
                                // Items known only through an AD connection are kept.
                                continue;
                            }
                            if (credentials_only[current.Key].IsShared == keyChain.isShared)
                            {
                                continue;
                            }
                            if (keyChain.KeyChainSource == KeyChainSource.LOCAL)
                            {
                                continue;
                            }
                        }
                        errorLog.Warn("SetPrivateSettings:RemoveKeyChainItem:" + current.FriendlyName);
                        RemoveKeyChainItem(current, keyChain);
                        // Only removed shared items are also removed from the shared credentials
                        // component.
                        if (current.IsShared)
                        {
                            validIds.Add(current.GetKey());
                        }
                    }
                }
                // Skipped when the public configuration is not loaded or nothing shared was
                // removed.
                if (consoleEngine.PublicConfiguration.IsPublicConfigurationLoaded && validIds.Any())
                {
                    await ((IMultipleObjectsComponent<SharedCredentialsItemModel>)consoleEngine.SharedCredentialsComponent).Remove(validIds, false, null, OperationType.BackgroundOperation);
                }
            }
        }
       
    }
}
