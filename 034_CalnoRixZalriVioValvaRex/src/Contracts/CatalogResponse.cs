/*
 * Carries the result of a catalog call: whichever catalog lists the call fills, plus a success
 * flag and the error details that OnError builds from an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UserManagement.Exceptions;

namespace CalnoRix.ZalriVio.ValvaRex.Contracts
{
    [DataContract]
    public class CatalogResponse
    {
        [DataMember]
        public List<RegionItem> Regions { get; set; }
        [DataMember]
        public List<TypeMappingItem> TypeMapping { get; set; }
        [DataMember]
        public List<PriceCatalogItem> EC2Catalog { get; set; }
        [DataMember]
        public List<SnapshotItem> Snapshots { get; set; }
        [DataMember]
        public List<StorageItem> Storage { get; set; }
        [DataMember]
        public ErrorParameters oException { get; set; }
        [DataMember]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Nothing is created here, so any list a call leaves unset stays null, and IsSuccess
        /// starts false until set true.
        /// </summary>
        public CatalogResponse()
        { }

        public void OnError(Exception exp)
        {
            IsSuccess = false;
            oException = new ErrorParameters(exp);
        }
    }
}
