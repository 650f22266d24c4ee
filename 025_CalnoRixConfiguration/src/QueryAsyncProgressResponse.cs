/*
 * Response that returns an AsyncActionInfo describing the progress of an asynchronous action.
 */
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration
{
    [DataContract]
    public class QueryAsyncProgressResponse : BaseResponseObject
    {
        [DataMember]
        public AsyncActionInfo AsyncActionInfo { get; set; }
    }
}
