/*
 * Data contract carrying a computer's fully qualified domain name and its GUID as a string. Both
 * are configuration values, but only FQDN is audited.
 */
using CalnoRix.Configuration;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [DataContract]
    public class DefaultComputerParams 
    {
		[DataMember]
		[ConfigAttribute()]
        public string FQDN { get; set; }
		
		/// <summary>
		/// Auditing is switched off for the GUID, and its text is checked as GUID-formatted.
		/// </summary>
		[DataMember]
		[ConfigAttribute(IsShouldAudit = false)]
        [UserManagement.DataContracts.cuAttributes.GuidString()]
        public string ComputerGuid { get; set; }
    }
}
