/*
 * Extends the update descriptor with a root Sba id and creation and modification dates. Each is
 * nullable and required, so validation rejects a request that omits any of them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Common.Contracts
{
    [DataContract]
    public class WriteSbaDescriptorDataContract : UpdateSbaDescriptorDataContract
    {
        [DataMember(Order = 1)]
        [Required]        
        public Guid? RootSbaId { get; set; }
        
        [DataMember(Order = 2)]
        [Required]
        public DateTime? DateCreated { get; set; }
        
        [DataMember(Order = 3)]
        [Required]
        public DateTime? DateModified { get; set; }
    }
}
