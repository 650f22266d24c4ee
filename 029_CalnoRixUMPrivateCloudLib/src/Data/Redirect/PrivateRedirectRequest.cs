/*
 * Request sent through HandshakePrivateCloudClient.GetWcfURL, carrying only the client's version
 * string.
 */
using CalnoRix.Core.Data;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data.Redirect
{
    [DataContract]
    public class PrivateRedirectRequest
    {
        /// <summary>
        /// Null until set; no format check is made here.
        /// </summary>
        private string appVersion;

        public PrivateRedirectRequest()
        {
        }

        /// <summary>
        /// AppVersion of client to check for Redirect
        /// </summary>
        [DataMember]
        public string AppVersion
        {
            get { return appVersion; }
            set { appVersion = value; }
        }
    }
}
