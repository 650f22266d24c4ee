/*
 * Picks a reachable endpoint for a web service wrapper type and hands out wrapper instances for
 * it. When a session is created or servers are updated, a background task asks the cloud director
 * for candidate services and keeps the first non-Ws address whose connection check passes.
 * OnServiceFounded runs after that task, and CreateService returns null until an address has been
 * chosen.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio
{
    public class ServiceProvider
    {
        public string Address { get; set; }
        public CloudServiceType ServiceType { get; set; }
        public int Priority { get; set; }
    }

    /// <summary>
    /// Wrappers are built with Activator from a single address string, so T needs a public
    /// constructor taking one string.
    /// </summary>
    public abstract class ServiceProvider<T> : ServiceProvider, ICloudServiceProvider<T>, ICloudServicesConsumer where T : WsWrapper
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(ServiceProvider<T>));

        List<ServiceProvider> availableServices;
        T service;
        string preferredAddress;
        bool keepService;
        /// <summary>
        /// A static field in a generic class, so one lock is shared by every provider with the same
        /// T, and selections for that T run one at a time.
        /// </summary>
        static object syncLock = new object();

        public abstract string GetUrlPattern(CloudMetadata c);

        protected ServiceProvider(bool keepService = true)
        {
            this.keepService = keepService;
        }

        #region Helper Methods

        public T CreateService()
        {
            if (string.IsNullOrEmpty(preferredAddress)) return null;

            // With keepService, the single instance built during selection is returned; otherwise
            // each call builds a new wrapper for the chosen address.
            return keepService ? service : (T)Activator.CreateInstance(typeof(T), preferredAddress);
        }

        /// <summary>
        /// Uses a temporary wrapper only for the check; any exception is logged and counted as
        /// unreachable.
        /// </summary>
        private bool CanConnect(string baseAddress)
        {
            try
            {
                return ((T)Activator.CreateInstance(typeof(T), baseAddress)).CheckConnection();
            }
            catch (Exception ex)
            {
                logger.Error("failed to connecto to " + baseAddress, ex);
            }

            return false;
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public virtual void OnSessionCreated(ZalriVioSession session)
        {
            // Selection runs on the thread pool so the caller is not blocked, and the continuation
            // runs whether the task completes or faults.
            var task = Task.Run(() => SelectPreferredAddress(session));
            task.ContinueWith(OnServiceFounded);
        }

        public virtual void OnSessionEnded(ZalriVioSession session)
        {
        }

        public virtual void UpdateAvailableServers(ZalriVioSession session)
        {
            var task = Task.Run(() => SelectPreferredAddress(session));
            var taskk = task.ContinueWith(OnServiceFounded);
        }

        public virtual void OnServiceFounded(Task act)
        {
        }

        /// <summary>
        /// Candidates are tried in the order the director returns them; if none can connect, the
        /// previously chosen address and service stay in place.
        /// </summary>
        private void SelectPreferredAddress(ZalriVioSession session)
        {
            lock (syncLock)
            {
                availableServices = CloudDirector.Director.GetAvailableServices(session, GetUrlPattern);

                foreach (var service in availableServices)
                {
                    if (service.ServiceType != CloudServiceType.Ws)
                    {
                        // check connectivity
                        if (CanConnect(service.Address))
                        {
                            logger.Debug("found prefered address to service : " + service.Address);
                            // store form future use
                            if (keepService)
                            {
                                // The service is stored before preferredAddress is set, so
                                // CreateService does not return null for a newly chosen address
                                // when keepService is true.
                                this.service = (T)Activator.CreateInstance(typeof(T), service.Address);
                            }
                            preferredAddress = service.Address;
                            break;
                        }
                    }
                }
            }
        }
        #endregion Helper Methods
    }
}
