/*
 * Builds the protobuf file descriptor for the GetBrokerRequest and GetBrokerResponse messages
 * once, when the class is first used, and exposes it through a static property. The static
 * constructor decodes the embedded descriptor bytes, links them to the descriptor from
 * MonitorEndpointDtoReflection, and registers each message type with its parser.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ZalriVio.Communication.Grpc.v1
{
    public static class BrokerProviderServiceV1Reflection
    {
        #region Descriptor
        /// <summary>
        /// The static constructor runs before the first access, so callers never see this unset.
        /// </summary>
        public static pbr::FileDescriptor Descriptor
        {
            get { return descriptor; }
        }
        private static pbr::FileDescriptor descriptor;

        static BrokerProviderServiceV1Reflection()
        {
            // If decoding fails, FormatException surfaces wrapped in a
            // TypeInitializationException, and the class stays unusable.
            byte[] descriptorData = global::System.Convert.FromBase64String(
                string.Concat(
                    "Ch5Ccm9rZXJQcm92aWRlclNlcnZpY2UudjEucHJvdG8SEWJyb2tlclByb3Zp",
                    "ZGVyLnYxGhhNb25pdG9yRW5kcG9pbnREdG8ucHJvdG8iEgoQR2V0QnJva2Vy",
                    "UmVxdWVzdCJAChFHZXRCcm9rZXJSZXNwb25zZRIrCg5icm9rZXJFbmRwb2lu",
                    "dBgBIAEoCzITLk1vbml0b3JFbmRwb2ludER0bzJvChVCcm9rZXJQcm92aWRl",
                    "clNlcnZpY2USVgoJR2V0QnJva2VyEiMuYnJva2VyUHJvdmlkZXIudjEuR2V0",
                    "QnJva2VyUmVxdWVzdBokLmJyb2tlclByb3ZpZGVyLnYxLkdldEJyb2tlclJl",
                    "c3BvbnNlQiKqAh9Db250cm9sVXAuQ29tbXVuaWNhdGlvbi5HcnBjLnYxYgZw",
                    "cm90bzM="));
            // Reading MonitorEndpointDtoReflection.Descriptor first runs that class's own
            // initialization. GetBrokerRequest maps no properties, and GetBrokerResponse maps one
            // property, BrokerEndpoint.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { MonitorEndpointDtoReflection.Descriptor, },
                new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(GetBrokerRequest), GetBrokerRequest.Parser, null, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(GetBrokerResponse), GetBrokerResponse.Parser, new[] { "BrokerEndpoint" }, null, null, null, null)
                }));
        }
        #endregion
    }
}

#endregion Designer generated code
