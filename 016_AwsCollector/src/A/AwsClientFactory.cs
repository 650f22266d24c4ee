using System;
using Amazon.Runtime;

namespace A
{
    internal static partial class AwsClientFactory<TClient> where TClient : Amazon.Runtime.AmazonServiceClient
    {
        // The collectors read empty lists where the SDK found none, as the SDK did before version 4.
        static AwsClientFactory() { Amazon.AWSConfigs.InitializeCollections = true; }

        /// <summary>
        /// Builds the service client from the credentials and the service config that
        /// CreateClientConfig made for it; every listed client type has this constructor.
        /// </summary>
        private static TClient c2c0911008781227e8e47caaddfa40b88(AWSCredentials creds, ClientConfig clientConfig)
        {
            return (TClient)Activator.CreateInstance(typeof(TClient), creds, clientConfig);
        }
    }
}
