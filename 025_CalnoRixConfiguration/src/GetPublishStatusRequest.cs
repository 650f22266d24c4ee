/*
 * Request asking for the publish status of an asynchronous action, optionally tied to a
 * configuration version through the base constructor.
 */
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
    [DataContract]
    public class GetPublishStatusRequest : ConfigurationRequest
    {
        public GetPublishStatusRequest()
        {
        }

        public GetPublishStatusRequest(ConfigurationVersionDescriptor version) : base(version)
        {
        }

        [DataMember]
        public AsyncActionInfo AsyncActionInfo { get; set; }
    }
}
