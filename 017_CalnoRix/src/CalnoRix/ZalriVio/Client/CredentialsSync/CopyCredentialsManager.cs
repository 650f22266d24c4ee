/*
 * Marks shared credentials that other credentials were copied from as redundant, and clears the
 * flag on credentials that no copy points to any more. GetCredentialsThatBelongsToSite reads the
 * shared credentials component in two passes and builds new model instances that differ from the
 * stored ones only in IsRedundante. UpdateCredentialsThatBelongsToSite then writes each of them
 * back through Update, one at a time. The public entry point runs that work on the thread pool and
 * blocks the caller until it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public class CopyCredentialsManager : ICopyCredentialsManager
    {
        public CopyCredentialsManager(ISharedCredentialsComponent sharedCredentialsComponent)
        {
            // The component is required because every pass reads its Objects and every change is
            // written back through it.
            this._sharedCredentialsComponent = sharedCredentialsComponent ?? throw new ArgumentNullException(nameof(sharedCredentialsComponent));
        }

        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public void UpdateCredentialsThatBelongsToSiteAll()
        {
            // GetAwaiter().GetResult() blocks the calling thread until the whole sync has
            // finished. An exception that escapes the body, such as one thrown while reading the
            // credentials, is rethrown here as itself rather than wrapped in an
            // AggregateException.
            Task.Run(() =>
            {
                UpdateCredentialsThatBelongsToSite();
            }).GetAwaiter().GetResult();
        }

        private void UpdateCredentialsThatBelongsToSite()
        {
            
            var credentialsThatBelongsToSite = GetCredentialsThatBelongsToSite();
            
            foreach (var credential in credentialsThatBelongsToSite)
            {
               
                
                try
                {
                    // Each update is awaited before the next one starts. A failing credential is
                    // logged and skipped, so one bad item does not stop the rest.
                    _sharedCredentialsComponent.Update(credential).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    _log.Error($"Failed to update 'Redundante' property of credential " + credential.FriendlyName + "", ex);
                }
            }
            
        }

        /// <summary>
        /// Worked example: B.CopiedFrom equals A.Key, and C has IsRedundante true but nothing is
        /// copied from it. The first pass yields A with the flag set to true. The second pass
        /// yields C with the flag set to false, and skips A because a copy still references it.
        /// </summary>
        private List<SharedCredentialsItemModel> GetCredentialsThatBelongsToSite()
        {
            var credentialsThatBelongsToSite = new List<SharedCredentialsItemModel>();

            // First pass: Add copies of the original credentials that are marked as Redundant
            foreach (var credential in _sharedCredentialsComponent.Objects)
            {
                if (credential.CopiedFrom != null)
                {
                    // A copy whose source key no longer resolves adds nothing, so an orphaned copy
                    // never marks anything.
                    if (_sharedCredentialsComponent.TryGetValue(credential.CopiedFrom, out var existingCredential))
                    {
                        if (!credentialsThatBelongsToSite.Contains(existingCredential))
                        {
                            // Create a new instance of the SharedCredentialsItemModel with IsRedundant set to true
                            bool isRedundant = true;
                            // A new instance is built with every field copied and only the
                            // redundancy flag forced to true; the stored credential object itself
                            // is not modified here.
                            var updatedCredential = new SharedCredentialsItemModel(
                                key: existingCredential.Key,
                                userName: existingCredential.UserName,
                                domain: existingCredential.Domain,
                                monitorId: existingCredential.MonitorId,
                                timeStamp: existingCredential.TimeStamp,
                                friendlyName: existingCredential.FriendlyName,
                                isCloud: existingCredential.IsCloud,
                                cloudCredentialType: existingCredential.CloudCredentialType,
                                isSSH: existingCredential.IsSSH,
                                siteId: existingCredential.SiteId,
                                isAssociatedWithDeletedSite: existingCredential.IsAssociatedWithDeletedSite,
                                isShared: existingCredential.IsShared,
                                copiedFrom: existingCredential.CopiedFrom,
                                isRedundante: isRedundant
                            );
                            credentialsThatBelongsToSite.Add(updatedCredential);
                        }
                    }
                }
            }

            // Second pass: Add all credentials that have IsRedundante set to true
            foreach (var credential in _sharedCredentialsComponent.Objects)
            {
                if (credential.IsRedundante)
                {
                    // This guard keeps originals that are still referenced, which the first pass
                    // already added, from being added again with the flag cleared.
                    if (!IsCredentialInList(credential))
                    {
                        // Create a new instance that is no longer marked as redundant
                        var updatedCredential = new SharedCredentialsItemModel(
                            key: credential.Key,
                            userName: credential.UserName,
                            domain: credential.Domain,
                            monitorId: credential.MonitorId,
                            timeStamp: credential.TimeStamp,
                            friendlyName: credential.FriendlyName,
                            isCloud: credential.IsCloud,
                            cloudCredentialType: credential.CloudCredentialType,
                            isSSH: credential.IsSSH,
                            siteId: credential.SiteId,
                            isAssociatedWithDeletedSite: credential.IsAssociatedWithDeletedSite,
                            isShared: credential.IsShared,
                            copiedFrom: credential.CopiedFrom,
                            isRedundante: false
                        );
                        credentialsThatBelongsToSite.Add(updatedCredential);
                    }
                }
            }

            return credentialsThatBelongsToSite;
        }

        /// <summary>
        /// Scans the component's stored credentials, not the list being built, and returns true
        /// when any of them names this credential's Key as CopiedFrom. Because it is a linear scan
        /// called once per flagged credential, the second pass is quadratic in the number of stored
        /// credentials.
        /// </summary>
        private bool IsCredentialInList(SharedCredentialsItemModel credential)
        {
            foreach (var item in _sharedCredentialsComponent.Objects)
            {
                if (item.CopiedFrom == credential.Key)
                    return true;
            }
            return false;
        }
    }
}
