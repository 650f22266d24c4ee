/*
 * Wraps the edgeServiceSettingsList array of EdgeServiceSettings entries under its wire name; null
 * if the member is absent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    [DataContract]
    public class EdgeServiceResponse
    {
        [DataMember(Name = "edgeServiceSettingsList")]
        public IReadOnlyCollection<EdgeServiceSettings> EdgeServiceSettingsList { get; set; }
    }
}
