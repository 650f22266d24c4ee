/*
 * Response contract that adds one string, UrlPath, to the members inherited from
 * PrivateBaseResponse.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetInsightsURLResponse : PrivateBaseResponse
    {
        private string _urlPath;

        [DataMember]
        public string UrlPath
        {
            get { return _urlPath; }
            set { _urlPath = value; }
        }
    }
}
