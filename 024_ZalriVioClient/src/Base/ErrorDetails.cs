/*
 * A serializable error payload holding a title, a list of error messages and an optional numeric
 * code. The fixed member order serves order-based serializers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Client.Base
{
    [DataContract]
    [Serializable]
    public class ErrorDetails
    {
        public ErrorDetails() { }

        [DataMember(Order = 1)]
        public string Title { get; set; }

        [DataMember(Order = 2)]
        public ICollection<string> Errors { get; set; }

        [DataMember(Order = 3)]
        public int? ErrorCode { get; set; }
    }
}
