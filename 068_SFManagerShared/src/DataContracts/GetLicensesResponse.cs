using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class is a serializable list of LicenseInfo
    /// </summary>
    [DataContract]
    public class GetLicensesResponse
    {
        /// <summary>
        /// The list starts empty, so callers can add licences at once without a null check.
        /// </summary>
        public GetLicensesResponse()
        {
            this.Licenses = new List<LicenseInfo>();
        }

        public List<LicenseInfo> Licenses { get; set; }
    }
}
