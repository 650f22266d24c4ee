/*
 * Answer to GetWcfURL, adding one URL string to the fields of PrivateBaseResponse.
 */
using CalnoRix.Core.Data;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data.Redirect
{
    [DataContract]
    public class PrivateRedirectResponse : PrivateBaseResponse
    {
        private string url;

        public PrivateRedirectResponse()
        {
        }

        /// <summary>
        /// Exposed under the name sUrl and backed by the url field.
        /// </summary>
        [DataMember]
        public string sUrl
        {
            get { return url; }
            set { url = value; }
        }
    }

}
