/*
 * Lists ObviNex connections as an ICollection of the ObviNexConnection contract from the
 * EucConnection Data namespace.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex
{
    [DataContract][ProtoContract]
    public class GetObviNexConnectionsResponse
    {
        [DataMember][ProtoMember(1)]
        public ICollection<ObviNexConnection> Connections { get; set; }        
    }
}
