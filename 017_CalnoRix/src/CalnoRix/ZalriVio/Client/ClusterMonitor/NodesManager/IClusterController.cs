using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    /// <summary>
    /// Main interface to overall cluster operation
    /// </summary>
    public interface IClusterController : IDisposable
    {
        void Init(ISystem system);

        void Start();

        void Stop();

        /// <summary>
        /// Manager for the role mapping in the cluster 
        /// </summary>
        IRoleManager RoleManager { get; }

        /// <summary>
        /// Manager to control the cluster partition.
        /// </summary>
        IPartitionManager PartitionManager { get; }

        /// <summary>
        /// Exposes the cluster information.
        /// </summary>
        MonitorCluster Cluster { get; }

        /// <summary>
        /// Components registered here are the ones FindComponent can return.
        /// </summary>
        void RegisterComponenet(IClusterComponent component);

        void RegisterBehavior(IClusterBehavior behaviour);

        string ActiveCoordinatorAddress { get; }

        ClusterBehaviourCollection Behaviors { get; }

        /// <summary>
        /// Looks up a registered component by type.
        /// </summary>
        T FindComponent<T>() where T : IClusterComponent;

        /// <summary>
        /// Every registered component, in registration order.
        /// </summary>
        IEnumerable<IClusterComponent> Components { get; }

        event EventHandler Started;

        event EventHandler Stopping;

        /// <summary>
        /// This value is settable, so the owner of coordinator election must update it whenever the
        /// active coordinator changes.
        /// </summary>
        DateTime ActiveCoordinatorStarted { get; set; }

        bool IsStarted { get; }

        IEnumerable<IHealthCheckReporter> GetAllHealthCheckReporters();

        /// <summary>
        /// Looks up the node that holds a role expected to have a single owner in the cluster.
        /// </summary>
        ClusterNode FindSingleRole(eRole role);
        
        Security.IAuthenticationService AuthenticationService { get; set; }
        
        Security.ITokenGeneratorServerSide TokenGeneratorServerSide { get; }

        MonitorAuthStats TokensStats { get; }

        /// <summary>
        /// The returned IDisposable controls the lifetime of the listener on the given port;
        /// disposing it closes the service.
        /// </summary>
        IDisposable OpenAuthenticationService(int port);
        
        IService AuthEndpoint { get; }
    }
}
