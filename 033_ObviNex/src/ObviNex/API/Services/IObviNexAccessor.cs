/*
 * Contract for a client of the monitoring service: log in with customer, client and password, read
 * sites, then start and stop data collection and receive results through events. Error tracking
 * and management actions come from the two base interfaces, and properties tune the connection
 * through proxy, certificate checks, region and page size.
 */
using ObviNex.API.Model;
using WelteRel.API.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ObviNex.API.Services
{
    using ObviNex.API.Settings;

    public interface IObviNexAccessor : IObviNexCollectionTracker, IObviNexManagementActionProvider
    {
        Task Login(string customerId, string clientId, string password);

        Task<List<Model.Site>> GetSitesInfo();

        Task Start();

        void Stop();

        /// <summary>
        /// Raised with the sender and a collected snapshot.
        /// </summary>
        event Action<object, ObviNexSnapshot> SnapshotCollected;

        /// <summary>
        /// Raised with the sender and the exception that stopped collection.
        /// </summary>
        event Action<object, Exception> DataCollectionAborted;

        int PageSize
        {
            get;
            set;
        }

        MonitorDataSchedulerConfig DataSchedulerConfig
        {
            get;
        }

        IWebProxy WebProxy
        {
            get;
            set;
        }

        bool IgnoreSSLErrors
        {
            get;
			set;
		}

        string MonitorRegion
        {
            get;
            set;
        }

        bool UseCustomerBasedUri
        {
            get;
            set;
        }

        BreakdownSettings BreakdownSettings { get; set; }

        string UnassignedMachinesDesktopGroupId { get; set; }
    }
}
