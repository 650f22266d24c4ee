using System;
using System.Collections.Generic;
using HorizonCommon.HorizonObjects;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// What an agent's extension answers about a connection it made or checked: success or the
    /// error it met, and what it learnt of the platform.
    /// </summary>
    [Serializable]
    public class ExtensionConnectionInfo
    {
        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string ErrorDetails { get; set; }

        public string Name { get; set; }

        public string InstanceUUID { get; set; }

        public string SiteId { get; set; }

        public string SiteSecret { get; set; }

        public List<FailOverItem> FailOverList { get; set; }

        /// <summary>
        /// The pods of a Horizon connection server the extension reached.
        /// </summary>
        public List<HorizonPodData> PodList { get; set; }

        public bool IsDifferentAgentVersion { get; set; }

        public bool isXDVersionMisMatch { get; set; }

        /// <summary>
        /// The connection info an action of the information source handler finished with. A failed
        /// action throws its message; a failed connection throws its error (code 3: the extension
        /// is not installed on the agent).
        /// </summary>
        public static ExtensionConnectionInfo FromActionResult(paAction action, int extensionType)
        {
            if (action.eResult != eActionResult.Success && action.eResult != eActionResult.Warning)
                throw new ExtensionConnectionException(action.sMessage ?? string.Empty, ExtensionErrorReason.ConnectionError);
            var info = action.GetProperty("ConnectionInfo") as ExtensionConnectionInfo;
            if (info != null && !info.Success)
            {
                string message = info.ErrorMessage ?? string.Empty;
                if (info.ErrorCode == (int)ExtensionErrorReason.ExtensionNotInstalled)
                    throw new ExtensionNotInstalledException(message);
                throw ExtensionConnectionException.FromErrorCode(info.ErrorCode, message, extensionType, info.ErrorDetails);
            }
            return info;
        }
    }
}
