using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// Keeps the encrypted form of each remediation request id, registered when the request is
    /// initialized, so every upload of the request can send both forms.
    /// </summary>
    public static class RequestIdMapper
    {
        private static readonly ConcurrentDictionary<string, string> EncryptedRequestIds = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Registers the encrypted id of a request id; a later registration replaces it.
        /// </summary>
        public static void Register(string requestId, string encryptedRequestId)
        {
            EncryptedRequestIds[requestId] = encryptedRequestId;
        }

        /// <summary>
        /// The encrypted id registered for the request id, or null when none was registered.
        /// </summary>
        public static string GetEncryptedRequestId(string requestId)
        {
            string encryptedRequestId;
            return EncryptedRequestIds.TryGetValue(requestId, out encryptedRequestId) ? encryptedRequestId : null;
        }
    }
}
