/*
 * Keeps the catalog service providers offered for a session in a list sorted by priority, where a
 * lower number means a more preferred provider, and tracks which provider and service are in use.
 * The constructor either switches to offline mode or queries the cloud director and fills the
 * list. RefreshAvailableServices queries again and, when the result differs from what is held,
 * rebuilds the list and hands the priority-0 provider and a new service to ApplyServiceProvider.
 * ApplyServiceProvider stores the pair, works out IsBestMasterService through FindBetterServices
 * and raises CuCatalogServiceChanged.
 */
using CalnoRix.ZalriVio.CUCatalog;
using CalnoRix.ZalriVio.PasswordManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration;
using System.ServiceModel;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.UI;
using Calnorix.Exceptions;
using System.Threading;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.DS.Cache;
using CalnoRix.ZalriVio.Client.OS;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.SessionProviders;
using log4net;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public class CuCatalogServiceDescriptor
    {
        private bool m_userDismissedServices;
        private bool m_offlineMode;
        private bool m_bestMasterService;
        private int m_maxTimeOfflineInMinutes;
        private SortedList<int, CuCatalogServiceProvider> m_availableCatalogServices;
        ValvaRex.IValvaRexService m_catalogSvc;
        CuCatalogServiceProvider m_serviceProvider;
        /// <summary>
        /// When the user has dismissed cloud services or the organization must use local
        /// configuration, the constructor returns before any query, so the list stays empty but not
        /// null.
        /// </summary>
        public CuCatalogServiceDescriptor(Interfaces.Impl.ZalriVioSession session)
        {
            var org = session.OrganizationContext.Organization;
            var orgInfo = session.OrganizationContext.OrgInfo;
            var account = session.AccountContext.Account;
            AvailableCatalogServices = new SortedList<int, CuCatalogServiceProvider>();
            if (session.SessionContext.IsUserDismissedCloudServices || orgInfo.MustUseLocalConfig)
            {
                OfflineMode = true;
                return;
            }
            


             var services =  Interfaces.Impl.Director.CloudDirector.Director.GetCatalogServices(session);
            
            

            PopulateServices(services);

        }






        public bool IsUserDismmisedCloudServices
        {
            get { return m_userDismissedServices; }
            set { m_userDismissedServices = value; }
        }

        

        public bool OfflineMode
        {
            get { return m_offlineMode; }
            set { m_offlineMode = value; }
        }



        public bool IsBestMasterService
        {
            get { return m_bestMasterService; }
            private set { m_bestMasterService = value; }
        }




        public int MaxTimeOfflineInMinutes
        {
            get { return m_maxTimeOfflineInMinutes; }
            set { m_maxTimeOfflineInMinutes = value; }
        }

        public SortedList<int, CuCatalogServiceProvider> AvailableCatalogServices
        {
            get { return m_availableCatalogServices; }
            private set { m_availableCatalogServices = value; }
        }

        public ValvaRex.IValvaRexService CatalogSvc
        {
            get { return m_catalogSvc; }
            set { m_catalogSvc = value; }
        }



        public CuCatalogServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            set { m_serviceProvider = value; }
        }


        /// <summary>
        /// Backing delegate for CuCatalogServiceChanged, read and replaced by the add and remove
        /// loops below.
        /// </summary>
        EventHandler<CuCatalogServiceUnavaileableEventArgs> m_serviceUnavailableEvent;
        public event EventHandler<CuCatalogServiceUnavaileableEventArgs> CuCatalogServiceChanged
        {
            add
            {
                EventHandler<CuCatalogServiceUnavaileableEventArgs> handler = this.m_serviceUnavailableEvent;
                EventHandler<CuCatalogServiceUnavaileableEventArgs> comparand;
                // Compare-exchange loop: if another thread swapped the delegate between the read
                // and the exchange, CompareExchange returns that newer value and the combine is
                // retried on it, so concurrent subscriptions are not lost.
                do
                {
                    comparand = handler;
                    EventHandler<CuCatalogServiceUnavaileableEventArgs> value2 = (EventHandler<CuCatalogServiceUnavaileableEventArgs>)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler<CuCatalogServiceUnavaileableEventArgs>>(ref this.m_serviceUnavailableEvent, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler<CuCatalogServiceUnavaileableEventArgs> handler = this.m_serviceUnavailableEvent;
                EventHandler<CuCatalogServiceUnavaileableEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<CuCatalogServiceUnavaileableEventArgs> newHandler = (EventHandler<CuCatalogServiceUnavaileableEventArgs>)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler<CuCatalogServiceUnavaileableEventArgs>>(ref this.m_serviceUnavailableEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// Raises the event with this descriptor as sender and does nothing when there are no
        /// subscribers.
        /// </summary>
        void OnCuCatalogServiceChanged(CuCatalogServiceUnavaileableEventArgs e)
        {
            if (m_serviceUnavailableEvent != null)
                m_serviceUnavailableEvent(this, e);

        }

        /// <summary>
        /// Clears and refills the list keyed by Priority, so a later provider with the same
        /// priority replaces an earlier one. For example, priorities 2, 0, 2 give the keys 0 and 2,
        /// and key 2 holds the last provider. Null input leaves the list empty.
        /// </summary>
        private void PopulateServices(List<CuCatalogServiceProvider> newServices)
        {
            AvailableCatalogServices.Clear();
            if (newServices!=null)
            {
                foreach(var service in newServices)
                {
                    AvailableCatalogServices[service.Priority]=service;
                }
            }

        }










        public void RefreshAvailableServices(Interfaces.Impl.ZalriVioSession session)
        {

            var newServices = QueryServiceAlternatives(session);

            // IsServicesStateChanged returns true when the queried list matches the held one, so
            // this body runs only when the list differs.
            if (!IsServicesStateChanged(newServices))
            {
                PopulateServices(newServices);
                CuCatalogServiceProvider serviceProvider=null;
                ValvaRex.IValvaRexService service;
                // Only key 0 is looked up, not the smallest key. With no priority-0 provider, a
                // null provider and a null service are applied.
                if (AvailableCatalogServices.TryGetValue(0, out serviceProvider))
                {
                    service = serviceProvider.CreateService();
                   
                }
                else
                {
                    service = null;
                }
                // The event args always carry a new ServiceUnavailableException, even when a
                // provider was found.
                ApplyServiceProvider(serviceProvider, service,new CuCatalogServiceUnavaileableEventArgs(new ServiceUnavailableException(), this));
            }
        }

        /// <summary>
        /// ServiceProvider must be set before FindBetterServices runs, because that method compares
        /// against its priority. The event is raised last so that handlers see the new state.
        /// </summary>
        public void ApplyServiceProvider(CuCatalogServiceProvider serviceProvider,ValvaRex.IValvaRexService service, CuCatalogServiceUnavaileableEventArgs e)
        {
            this.ServiceProvider = serviceProvider;
            this.CatalogSvc = service;
            this.IsBestMasterService = FindBetterServices().Count==0;
            OnCuCatalogServiceChanged(e);
        }

         /// <summary>
         /// Returns, in ascending priority, every provider whose priority is below the current one.
         /// With no current provider the limit is int.MaxValue, so nearly all providers count.
         /// Example: current priority 2 and keys 0, 1, 2, 5 give the providers at 0 and 1.
         /// </summary>
         public List<CuCatalogServiceProvider> FindBetterServices()
        {
            List<CuCatalogServiceProvider> services = new List<CuCatalogServiceProvider>();
            int priority = int.MaxValue;
            var instance = this.ServiceProvider;
            if (instance != null)
            {
                priority = instance.Priority;
            }
            lock (AvailableCatalogServices)
            {
                foreach (var svc in AvailableCatalogServices)
                {
                    if (svc.Key < priority)
                        services.Add(svc.Value);


                }
            }
            return services;
        }

        /// <summary>
        /// Keys[0] is the smallest priority. The test is reference equality with the provider
        /// stored there, and any exception yields false.
        /// </summary>
        public bool IsBestProvider(CuCatalogServiceProvider svcProvider)
        {
            if (svcProvider == null || AvailableCatalogServices.Count==0)
                return false;
            try
            {
                var key = AvailableCatalogServices.Keys[0]; // its sorted so smallest number is the best
                return svcProvider == AvailableCatalogServices[key];
            }
            catch (Exception)
            {
                return false;
            }
        }

       

        /// <summary>
        /// Copies the providers into a new list in ascending priority, so callers can iterate
        /// without holding the lock.
        /// </summary>
        public List<CuCatalogServiceProvider> GetServices()
        {
            List<CuCatalogServiceProvider> providers = new List<CuCatalogServiceProvider>();

            lock (AvailableCatalogServices)
            {

                foreach (var sl in AvailableCatalogServices)
                {
                    providers.Add(sl.Value);
                }
            }


            return providers;
        }


        /// <summary>
        /// Virtual, so subclasses can supply the alternatives from another source.
        /// </summary>
        protected virtual List<CuCatalogServiceProvider> QueryServiceAlternatives(Interfaces.Impl.ZalriVioSession session)
        {
            var services = Interfaces.Impl.Director.CloudDirector.Director.GetCatalogServices(session);
            return services;
        }


       


        /// <summary>
        /// Returns true when the counts are equal and each queried provider has a held entry at its
        /// priority with a case-insensitive equal Address. For null input it returns true only when
        /// nothing is held. With duplicate priorities in the queried list, e.g. queried [0:A, 0:A]
        /// against held {0:A, 1:B}, it returns true.
        /// </summary>
        private bool IsServicesStateChanged(List<CuCatalogServiceProvider> queriedServices)
        {
            if (queriedServices != null)
            {
                if (AvailableCatalogServices.Count == queriedServices.Count)
                {
                    
                    foreach (var service in queriedServices)
                    {
                        CuCatalogServiceProvider current;
                        if (!AvailableCatalogServices.TryGetValue(service.Priority, out current) || string.Compare(service.Address, current.Address, true) != 0)
                            return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return AvailableCatalogServices.Count == 0;
            }
            
        }


        
       
    }
}
