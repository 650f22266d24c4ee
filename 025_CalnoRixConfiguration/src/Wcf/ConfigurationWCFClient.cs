/*
 * Client-side implementation of IConfigurationService that forwards each call over WCF to the
 * service at Url. Every operation opens a new channel through the nested ClientBase proxy, makes
 * one call and disposes the proxy at the end of its using block.
 * ConfigurationResponseErrorException passes through unchanged. TranslateException turns every
 * other failure into a ServiceUnavailableException whose reason separates socket errors, missing
 * endpoints, faulted channels, a missing database and unknown causes.
 */
using System;
using System.ServiceModel;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Exceptions;
using System.ServiceModel.Channels;

namespace CalnoRix.Configuration.Wcf
{
    public class ConfigurationWCFClient : IConfigurationService
    {
        /// <summary>
        /// Uses the net.tcp binding defined by ConfigurationWCFService.
        /// </summary>
        public ConfigurationWCFClient(string url)
            : this(url, ConfigurationWCFService.DefaultNetTcpBinding)
        { }

        public ConfigurationWCFClient(string url, Binding binding)
        {
            this.Url = url;
            this.Binding = binding;
        }

        /// <summary>
        /// Binding and Url are read each time a channel is created, so a change affects only later
        /// calls.
        /// </summary>
        public Binding Binding { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The same pattern holds for every operation below. The first catch lets service-reported
        /// errors keep their original stack. The second wraps everything else, including failures
        /// while opening or disposing the channel, because the using block sits inside the try.
        /// </summary>
        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.Upgrade(request);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.GetLatestVersion(version);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.GetPendingUpdatesStatus(version);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.GetPendingUpdates(version);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.ApplyChanges(changes);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest request)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.QueryAsyncProgress(request);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            try
            {
                using (var proxy = CreateChannel())
                {
                    return proxy.Channel.UpgrateConfigurationVersion(request);
                }
            }
            catch (ConfigurationResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        /// <summary>
        /// Rethrows the exception inside its own try so the catch clauses choose the mapping by
        /// type, most specific first. Except for a service error, which is returned as it is, the
        /// original becomes the inner exception of the result.
        /// </summary>
        private Exception TranslateException(Exception e)
        {
            try
            {
                throw e;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                return new Exceptions.ServiceUnavailableException("Configuration service is unavailable.", ex, Exceptions.ServiceUnavailableReason.SocketError);
            }
            catch (EndpointNotFoundException ex)
            {
                return new Exceptions.ServiceUnavailableException("Configuration service is unavailable.", ex, Exceptions.ServiceUnavailableReason.NoEndpoint);
            }
            catch (CommunicationObjectFaultedException ex)
            {
                return new Exceptions.ServiceUnavailableException("Configuration service is unavailable.", ex, Exceptions.ServiceUnavailableReason.FaultedChannel);
            }
            catch (Exceptions.ConfigurationDBNotFoundException ex)
            {
                return new Exceptions.ServiceUnavailableException("Configuration service is unavailable.", ex, Exceptions.ServiceUnavailableReason.DBNotAvailable);
            }
            catch (Exceptions.ConfigurationResponseErrorException ex)
            {
                return ex;
            }
            catch (Exception ex)
            {
                return new Exceptions.ServiceUnavailableException("Configuration service is unavailable.", ex, Exceptions.ServiceUnavailableReason.Unknown);
            }
        }

        /// <summary>
        /// Open is called here so connection failures surface before the operation call, still
        /// inside the callers' try blocks.
        /// </summary>
        private ConfigurationServiceProxy CreateChannel()
        {
            var client = new ConfigurationServiceProxy(Binding, Url);
            client.Open();
            return client;
        }

        private class ConfigurationServiceProxy : ClientBase<IConfigurationService>
        {
            public ConfigurationServiceProxy(Binding binding, string url)
                : base(binding, new EndpointAddress(url))
            { }

            /// <summary>
            /// ClientBase exposes Channel only as protected; this public property hides it so the
            /// outer class can call the operations.
            /// </summary>
            public new IConfigurationService Channel
            {
                get { return base.Channel; }
            }
        }
    }
}
