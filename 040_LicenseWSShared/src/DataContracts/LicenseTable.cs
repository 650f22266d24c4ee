using System;
using System.Collections.Generic;

namespace License.WS.Shared.DataContracts
{
    /// <summary>
    /// The session limits of each licence class at one licence table version.
    /// </summary>
    [Serializable]
    public class LicenseTable
    {
        public LicenseTable()
        {
            Licenses = new List<LicenseRow>();
        }

        public string LicenseTableVersion { get; set; }

        public List<LicenseRow> Licenses { get; set; }

        /// <summary>
        /// Goes through the object encryptor, whose stand-in here always refuses.
        /// </summary>
        public string EncryptTable()
        {
            return libCalnoRixCommon.CalnoRix.Crypto.sxObjectEncryptor.EncryptObj(this);
        }
    }

    [Serializable]
    public class LicenseRow
    {
        public eLicenseClass ClassType { get; set; }

        public int SessionsLimit { get; set; }

        public int GPServersLimit { get; set; }

        public string LicenseFriendlyName { get; set; }
    }
}
