/*
 * Synchronises the monitor-shared credentials listed in public configuration into local key
 * chains. SyncLoop runs each pass: it calls SyncCredentials, commits the monitor-shared section of
 * public configuration when credentials were claimed, saves private configuration when credentials
 * were claimed or isDirty is set, and then refreshes error reporting. Items are cached in the
 * monitor-shared key chain and, when isMonitor is set, also in the primary chain. Credential
 * removals from configuration take them out of both chains again and mark the state dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.Configuration.AmazonS3Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.PasswordAndCreds.Data;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    public class MonitorSharedCredentialsSynchronizer : SharedCredentialsSynchronizer, IMonitorSharedCredentialsSynchronizer
    {
        /// <summary>
        /// Directs all key chain work in the base class to the monitor-shared chain.
        /// </summary>
        protected override KeyChain SharedKeyChain
        {
            get
            {
                return KeyChainFactory.MonitorSharedChain;
            }
        }

        protected override bool isShared
        {
            get
            {
                // Always false here; within this class it is read only in log messages.
                return false;
            }
        }

        public MonitorSharedCredentialsSynchronizer(IPublicConfiguration publicConfiguration, ISharedCredentialsStore sharedCredentialsStore, IPrivateConfiguration privateConfiguration, IErrorProvider errorProvider, IRepositoryTree tree, bool isMonitor)
            : base(publicConfiguration, sharedCredentialsStore, privateConfiguration, errorProvider, tree, isMonitor)
        {
        }

        protected override void InitRunspace()
        {
            runspace = CalnoRix.Threading.RunspaceFactory.Create<CalnoRix.Threading.Runspaces.BackgroundWorkerRunspace>("MonitorSharedCredentials");
        }


        protected override KeyChainItem GetSharedCredentials(SharedCredentialConfigElement cred)
        {
            return sharedCredentialsStore.GetSharedCredentials(cred.Key, cred.MonitorId, cred.TimeStamp,true);
        }
        protected override void SyncLoop()
        {
            // Avoid multiple sync requests upon timer and AWS S3 events
            if (isSyncing) 
            { 
                return; 
            }
            try
            {
                // Set before any work and cleared in finally, so neither an early return nor an
                // exception leaves the flag stuck.
                isSyncing = true;
                // Cleared at the start of each pass, so only changes flagged after this point
                // trigger the private-configuration save below.
                isDirty = false;
                // With no credentials collection there is nothing to sync; ReportErrors is
                // skipped, and the finally block still resets isSyncing.
                if( publicConfiguration.PublicConfig.MonitorSharedConfig.Credentials == null)
                {
                    SharedCredentialsSynchronizer.log.Debug("No monitor shared credentials were found in public configuration to sync");
                    return;
                }
                // A true result means credentials were claimed, and that is the only case in which
                // public configuration is committed.
                bool claimed = SyncCredentials();
                if(claimed)
                {
                    SharedCredentialsSynchronizer.log.Debug(string.Format("Found credentials to claim, save changes on public configuration isShared = {0}", isShared));
                    publicConfiguration.ConfigurationAdapter.BeginCommitChanges(publicConfiguration.PublicConfig.MonitorSharedConfig, null);
                }
                // Private configuration is saved if credentials were claimed or if isDirty was set
                // since the start of this pass.
                if (isDirty || claimed)
                {
                    SharedCredentialsSynchronizer.log.Debug("MonitorSharedCredentialsSynchronizer - save changes to private configuration");
                    privateConfiguration.SavePrivateConfiguration();
                }
                ReportErrors();
            }
            catch(Exception ex)
            {
                // Exceptions are logged and not rethrown, so callers of SyncLoop never see a
                // failed pass.
                SharedCredentialsSynchronizer.log.Error(ex);
            }
            finally
            {
                isSyncing = false;
            }
        }

        protected override void AddToCache(KeyChainItem item) 
        {
            if(item == null)
            {
                SharedKeyChain.AddItem(item, false);
                if (isMonitor)
                {
                    KeyChainFactory.PrimaryChain.AddItem(item, false); //  Shared credentials get lower priority in primary chain
                }
            }
            else
            { 
                // Adds the item, or replaces an existing entry, in the monitor-shared chain, and
                // on a monitor does the same in the primary chain.
                SharedKeyChain.AddOrEditItem(item);
                if (isMonitor)
                {
                    KeyChainFactory.PrimaryChain.AddOrEditItem(item);
                }
            }
        }

        protected override IEnumerable<SharedCredentialConfigElement> GetConfigurationItems()
        {
            return publicConfiguration.PublicConfig.MonitorSharedConfig.Credentials.Values;
        }

        protected override long GetLastUpdateTimestamp()
        {
            return publicConfiguration.PublicConfig.MonitorSharedConfig.TimeStamp;
        }

        protected override void ReportErrors()
        {
            // Without an error buffer nothing is reported, and the warning flag is left unchanged.
            if (this.errorProvider.ErrorBuffer == null)
                return;

            // Selects credentials whose sync has failed more than once: a key with a count of 1 is
            // not reported, and a count of 2 or more is. The query is lazy, so Count, Join and the
            // loop each evaluate it again against sharedCredsSyncFailed.
            IEnumerable<CredentialConfigElement> secreFailedSyncCreds = publicConfiguration.PublicConfig.MonitorSharedConfig.Credentials.Where(m => sharedCredsSyncFailed.ContainsKey(m.Key) && sharedCredsSyncFailed[m.Key] > 1).Select(m => m.Value);
            if (secreFailedSyncCreds.Count() > 0)
            {
                // Old errors of this type are cleared first, so repeated passes replace the
                // message instead of piling up copies.
                this.errorProvider.ErrorBuffer.RemoveByType(eErrorStatus.MonitorSharedCredentials);

                String names = String.Join("\n", secreFailedSyncCreds.Select(m => m.FriendlyName ?? "").ToArray());
                String errorMessage = "One or more monitors are not available. The password of the following monitor credentials cannot be retrieved:\n\n" + names + "\n\nRemoving the monitor credentials or re-entering their password might also solve this issue.";
                this.errorProvider.ErrorBuffer.AddError(
                    eErrorStatus.MonitorSharedCredentials,
                    "Monitor Shared Credentials Sync",
                    errorMessage
                    );
                this.errorProvider.SetWarningFlag(MonitorWarningFlags.MonitorSharedCredentialsSync, true);

                foreach (CredentialConfigElement failedCredential in secreFailedSyncCreds)
                {
                    // Besides the combined message, each failed credential gets its own sync error
                    // under its Key, with the same text.
                    this.errorProvider.ErrorBuffer.AddSyncError(failedCredential.Key, eErrorStatus.MonitorSharedCredentials, ErrorLevel.Error, String.Empty, errorMessage);
                }
            }
            else
            {
                // When no credential qualifies, the combined error, the warning flag and every
                // per-credential sync error of this type are cleared.
                this.errorProvider.ErrorBuffer.RemoveByType(eErrorStatus.MonitorSharedCredentials);
                this.errorProvider.SetWarningFlag(MonitorWarningFlags.MonitorSharedCredentialsSync, false);
                this.errorProvider.ErrorBuffer.RemoveSyncErrorByType(eErrorStatus.MonitorSharedCredentials);
            }
        }
        protected override void ConfigurationAdapter_ConfigurationUpdate(object sender, CalnoRix.Configuration.ConfigurationUpdateEventsArgs e)
        {
            // Only updates in the Credentials category are handled; any other update returns at
            // once.
            if (!e.HasCategotyUpdates("Credentials"))
                return;

            foreach (ConfigurationElementUpdateEventArgs changeEvent in e.GetCategoryUpdates("Credentials"))
            {
                CredentialConfigElement credential = changeEvent.ElementObject as CredentialConfigElement;
                if (credential != null && changeEvent.UpdateType == UpdateRequestType.Remove)
                {
                    SharedCredentialsSynchronizer.log.Debug(string.Format("Configuration update : Remove keyChainItem from cache, keyChainId = {0}, isShared = {1}", credential.GetKey(), isShared));
                    // The item is dropped from the same chains that AddToCache writes to, so the
                    // cache no longer holds a credential that was removed from configuration.
                    KeyChainFactory.MonitorSharedChain.RemoveItem(credential.GetKey());
                    if (isMonitor)
                    {
                        KeyChainFactory.PrimaryChain.RemoveItem(credential.GetKey());
                    }
                    isDirty = true;
                }
            }
            // isDirty is not reset here, so it stays set until the next SyncLoop pass clears it.
            if (isDirty)
            {
                privateConfiguration.SavePrivateConfiguration();
            }
        }
    }
}
