/*
 * Data contract holding a region name, a service URL and two bucket names, one of them named for
 * JSON.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class Region
    {
        [DataMember]
        public string RegionName { get; set; }

        [DataMember]
        public string ServiceUrl { get; set; }

        [DataMember]
        public string BucketName { get; set; }

        [DataMember]
        public string JsonBucketName { get; set; }
    }
}
