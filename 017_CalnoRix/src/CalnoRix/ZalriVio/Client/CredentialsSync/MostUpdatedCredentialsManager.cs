/*
 * Tracks, for each credential ID, which node reported the newest timestamp for a copy that has a
 * password. UpdateMostUpdatedCredentialsStatus folds one node's report into a synchronized
 * dictionary. GetMostUpdatedCredentials reads one entry back, Clear empties the dictionary and
 * ReportCredentials logs its content.
 */
using log4net;
using CalnoRix.Collections;
using CalnoRix.General;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public class MostUpdatedCredential
    {
        public string NodeId { get; set; }
        public long LastUpdated { get; set; }
    }

    public class MostUpdatedCredentialsManager : IMostUpdateCredentialsManager
    {
        private static readonly ILog logger = LogManager.GetLogger("MostUpdatedCredentials");

        /// <summary>
        /// Keyed by credential ID. Each value names the winning node and its timestamp.
        /// </summary>
        private readonly SynchronizedDictionary<string, MostUpdatedCredential> mostUpdatedCredentialToNodeId;

        public MostUpdatedCredentialsManager() { 
            this.mostUpdatedCredentialToNodeId = new SynchronizedDictionary<string, MostUpdatedCredential>();
        }

        public void Clear() { 
            this.mostUpdatedCredentialToNodeId.Clear();
        }

        /// <summary>
        /// CredentialsStatus must not be null, because Array.ForEach throws on a null array.
        /// Entries without a password never create or replace a record. An existing record moves to
        /// this node only for a strictly newer timestamp, so on a tie the node reported first
        /// stays: 50 from A, then 50 from B, keeps A.
        /// </summary>
        public void UpdateMostUpdatedCredentialsStatus(string nodeId, MonitorCredentialsStatusResponse monitorCredentialsStatus)
        {
            logger.VerboseFormat("MostUpdatedCredentials UpdateMostUpdatedCredentialsStatus node_id={0}", nodeId);

            System.Array.ForEach(monitorCredentialsStatus.CredentialsStatus, monitorCredStatus => {
                if (!mostUpdatedCredentialToNodeId.ContainsKey(monitorCredStatus.CredentialsId))
                {
                    if (monitorCredStatus.HasPassword) { 
                        mostUpdatedCredentialToNodeId[monitorCredStatus.CredentialsId] = new MostUpdatedCredential() { NodeId = nodeId, LastUpdated = monitorCredStatus.LastUpdated };
                    }
                } 
                else
                {
                    MostUpdatedCredential mostUpdateCred;
                    if (mostUpdatedCredentialToNodeId.TryGetValue(monitorCredStatus.CredentialsId, out mostUpdateCred))
                    {
                        if (mostUpdateCred.LastUpdated < monitorCredStatus.LastUpdated)
                        {
                            if (monitorCredStatus.HasPassword)
                            {
                                // The stored object is changed in place, so a reference returned
                                // earlier by GetMostUpdatedCredentials sees the new values.
                                mostUpdatedCredentialToNodeId[monitorCredStatus.CredentialsId].LastUpdated = monitorCredStatus.LastUpdated;
                                mostUpdatedCredentialToNodeId[monitorCredStatus.CredentialsId].NodeId = nodeId;
                            }
                        }
                    }
                }
            });
        }

        public void ReportCredentials()
        {
            logger.VerboseFormat(
                "CredentialsSynchronizerManager _mostUpdatedCredentials credential_ids:{0} last_modified:{1} node_ids:{2}",
                 string.Join(",", this.mostUpdatedCredentialToNodeId.Keys),
                 string.Join(",", this.mostUpdatedCredentialToNodeId.Values.Select(cred => cred.LastUpdated)),
                 string.Join(",", this.mostUpdatedCredentialToNodeId.Values.Select(cred => cred.NodeId))
                );
        }

        /// <summary>
        /// Returns null for an unknown ID, which GetNeededToUpdateCredentials maps to
        /// long.MinValue.
        /// </summary>
        public MostUpdatedCredential GetMostUpdatedCredentials(string credentials)
        {
            if (!this.mostUpdatedCredentialToNodeId.ContainsKey(credentials))
            {
                return null;
            }
            return this.mostUpdatedCredentialToNodeId[credentials];
        }
    }
}
