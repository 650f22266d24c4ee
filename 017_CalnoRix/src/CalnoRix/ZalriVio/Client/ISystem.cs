using CalnoRix.ZalriVio.ApplicationCore;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.Provision;
using CalnoRix.Logging;
using System;
using ZalriVio.WidgetFramework.Common.DataModel;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Monitor;
using CalnoRix.ZalriVio.Client.Instructions;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Provides services for management of the application controls system
    /// </summary>
    public interface ISystem : IServiceProvider
    {
        #region Properties

        /// <summary>
        /// Scheduler shared by the system's jobs.
        /// </summary>
        ITaskScheduler TaskScheduler { get; }

        #endregion

        #region Methods

        /// <summary>
        /// retriesves a service provider by interface type as part of the <see cref="IServiceProvider"/> interface
        /// </summary>
        /// <returns>the service provider</returns>
        TInterface GetProvider<TInterface>() where TInterface : class;

        /// <summary>
        /// Registers a new service provider to the system
        /// </summary>
        void RegisterProvider<Tinterface>(Func<Tinterface> creationMethod) where Tinterface : class;

        /// <summary>
        /// Registers an existing instance as a service provider.
        /// </summary>
        void RegisterProvider<Tinterface>(object instance);

        /// <summary>
        /// Registers a cloud services consumer of the given type, so it receives cloud services.
        /// </summary>
        void RegisterForCloudConsumer<Tinterface>() where Tinterface : CalnoRix.ZalriVio.Client.Interfaces.ICloudServicesConsumer;

        /// <summary>
        /// Registers an observer. The factory delegate decides when the observer is created.
        /// </summary>
        void RegisterDbObserver(Func<CalnoRix.ZalriVio.Client.Records.DB.IDBObserver> createdObserv);

        /// <summary>
        /// Creates an actions manager for the given user scope. The origin string tells where the
        /// actions come from.
        /// </summary>
        IActionsManager CreateActionsManager(CalnoRix.ZalriVio.Instructions.UserScope scope, string origin);

        #endregion
    }
}
