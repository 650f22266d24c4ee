using Amazon.DirectoryService.Model;
using Amazon.Runtime;
using AwsCollector;
using AwsCollector.Models;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using EC2 = Amazon.EC2;
using DirectoryService = Amazon.DirectoryService;
using WorkSpaces = Amazon.WorkSpaces;
using SecurityTokenService = Amazon.SecurityToken;

namespace A
{
    static class LoggingHelpers
    {
        /// <summary>
        /// Writes a debug message, building it only when debug logging is enabled.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="stringFunc"></param>
        /// <remarks>From stackoverflow: "How do I take advantage of Log4Net's lazy debug logging capabilities?"</remarks>
        public static void Debug(this log4net.ILog logger, Func<string> stringFunc)
        {
            // The delegate is called only when debug is enabled, so message building costs nothing
            // otherwise.
            if (logger.IsDebugEnabled)
                logger.Debug(stringFunc());
        }
    }

    /// <summary>
    /// Creates a service client from the passed in client config.
    /// </summary>
    /// <typeparam name="TClient"></typeparam>
    internal static partial class AwsClientFactory<TClient> where TClient : Amazon.Runtime.AmazonServiceClient
    {

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns an AWS client from the passed in AWS credentials
        /// </summary>
        public static TClient CreateClient(AWSClientConfig config)
        {
            var clientConfig = CreateClientConfig(config);
            var creds = new BasicAWSCredentials(config.Credentials.AccessKey, config.Credentials.SecretKey);
            var instance = c2c0911008781227e8e47caaddfa40b88(creds, clientConfig);
            return instance;
        }

        /// <summary>
        /// Builds the client config for the service, including proxy settings when given.
        /// </summary>
        private static Amazon.Runtime.ClientConfig CreateClientConfig(AWSClientConfig config)
        {
            var clientConfig = CreateServiceConfig(config.Url);
            AwsCollectorProvider.CreateConfigWithURL(clientConfig.ServiceURL, null, clientConfig);

            var proxy = config.Proxy;
            // Without a proxy object the client uses the config's default connection settings.
            if (proxy != null)
            {
                clientConfig = ApplyProxy(clientConfig, proxy);
            }

            return clientConfig;
        }

        /// <summary>
        /// Constrauct appropriate client config for specific service client.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <example>https://sts.eu-west-1.amazonaws.com/ - eu-west-1 is the region.</example>
        private static Amazon.Runtime.ClientConfig CreateServiceConfig(string region)
        {
            // Dispatch is on the exact generic type, so a subclass of a listed client falls
            // through to the exception.
            if (typeof(TClient) == typeof(WorkSpaces.AmazonWorkSpacesClient))
            {
                return new WorkSpaces.AmazonWorkSpacesConfig()
                {
                    ServiceURL = "https://workspaces." + region,
                    RetryMode = RequestRetryMode.Standard
                };
            }

            if (typeof(TClient) == typeof(SecurityTokenService.AmazonSecurityTokenServiceClient))
            {
                return new SecurityTokenService.AmazonSecurityTokenServiceConfig()
                {
                    ServiceURL = "https://sts." + region,
                    RetryMode = RequestRetryMode.Standard
                };
            }
            if (typeof(TClient) == typeof(DirectoryService.AmazonDirectoryServiceClient))
            {
                return new DirectoryService.AmazonDirectoryServiceConfig()
                {
                    ServiceURL = "https://ds." + region,
                    RetryMode = RequestRetryMode.Standard
                };
            }
            if (typeof(TClient) == typeof(EC2.AmazonEC2Client))
            {
                return new EC2.AmazonEC2Config()
                {
                    ServiceURL = "https://ec2." + region,
                    RetryMode = RequestRetryMode.Standard
                };
            }


            // Any other client type is rejected here, before credentials or a proxy are touched.
            throw new Exception(string.Format("{0} is not supported.", typeof(TClient)));
        }

        /// <summary>
        /// Constrauct appropriate client config containing WebProxy (when applicable).
        /// </summary>
        private static Amazon.Runtime.ClientConfig ApplyProxy(Amazon.Runtime.ClientConfig clientConfig, Proxy proxy)
        {
            // The proxy is resolved against the real service URL, because a system proxy can
            // differ per destination.
            string serviceUrl = clientConfig.ServiceURL;
            Uri serviceUri = new Uri(serviceUrl);
            WebProxy webProxy = GetWebProxy(proxy, serviceUri);

            // When the system settings bypass the proxy for this URL, GetProxy returns the URL
            // itself, so no proxy is set.
            if (webProxy?.Address == serviceUri) // We get the proxy that will allow us to directly connect to the API URL
            {
                return clientConfig;
            }


            // A null proxy, from an unknown type or a creation failure, leaves the config without
            // a proxy rather than failing.
            if (webProxy != null)
            {
                clientConfig.SetWebProxy(webProxy);
            }

            return clientConfig;

        }

        /// <summary>
        /// Getting WebProxy.
        /// </summary>
        /// <param name="serviceUri">the URL to the specific service API.</param>
        /// <returns>The proxy to use, or <see langword="null"/> when none applies or it could not be created.</returns>
        private static WebProxy GetWebProxy(Proxy proxy, Uri serviceUri)
        {
            try
            {
                WebProxy webProxy = null;

                // A manual proxy is always treated as plain HTTP on the given address and port.
                if (proxy.Type == Proxy.ProxyType.Manual)
                {
                    Trace.WriteLine(string.Format("Proxy: {0}:{1}", proxy.IpAddress, proxy.Port));

                    Uri uri = new Uri(string.Format("http://{0}:{1}/", proxy.IpAddress, proxy.Port));
                    webProxy = new WebProxy()
                    {
                        Address = uri,
                        Credentials = proxy.Credentials
                    };

                }
                else if (proxy.Type == Proxy.ProxyType.SystemProxySettings)
                {
                    // Uses the per-URL system proxy choice, including any bypass list.
                    webProxy = new WebProxy(WebRequest.GetSystemWebProxy().GetProxy(serviceUri));
                }
                return webProxy;


            }
            catch (Exception ex)
            {
                Logger.Error("Could Not create WebProxy, exception:" + ex.Message);
                return null;
            }

        }

    }
}
