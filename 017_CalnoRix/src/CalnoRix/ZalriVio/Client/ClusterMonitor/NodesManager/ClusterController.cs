/*
 * Runs a monitor cluster's lifecycle and hosts its authentication endpoint. The constructor builds
 * the component list (runspace runner, behaviour collection, then the caller's components) and
 * picks the role, partition and join managers out of it. Init sets the auth provider and
 * AuthenticationService and initializes controller components. OpenAuthenticationService hosts
 * that service object, so Init should run first. Start starts components in list order, and Stop
 * stops them once and disposes the cluster. A one-minute timer re-validates the auth endpoint, and
 * a fault handler disposes and reopens it on the stored port.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Addresses;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ServiceDiscovery.UI.Common;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Configuration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using CalnoRix.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    public class ClusterController : IClusterController, IDisposable
    {
        /// <summary>
        /// Protected so subclasses share the same cluster the controller registers itself with in
        /// the constructor.
        /// </summary>
        protected MonitorCluster cluster;
        private bool _isStarted;
        private readonly ILog _logger = LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Serializes Start with both locked sections of Stop, so a start cannot interleave with
        /// the component shutdown loop.
        /// </summary>
        private readonly object _startLocker = new object();
        private ClusterBehaviourCollection _behaviors;
        private List<IClusterComponent> _components;
        private IPartitionManager _partitionManager;
        private IRoleManager _roleManager;
        private IClusterJoinProvider _joinManager;
        private Runspace _sharedRunspace;
        private DisposableContainer _disposeContainer = new DisposableContainer();
        /// <summary>
        /// Set by the first Stop, which makes later Stop calls return early and stops the fault
        /// handler from reopening the auth endpoint after shutdown.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Remembered so the fault handler reopens the endpoint on the same port it was first
        /// opened with.
        /// </summary>
        private int _port;
        private DateTime _activeCoordinatorStarted;
        private long _revision;

        private System.Threading.Timer _optimizeWorkingSetTimer;

        public bool IsStarted
        {
            get { return _isStarted; }
            private set { _isStarted = value; }
        }

        private readonly ITokenGeneratorServerSide _tokensGenerator;

        public ITokenGeneratorServerSide TokenGeneratorServerSide
        {
            get { return _tokensGenerator; }
        }

        public IAuthenticationService AuthenticationService { get; set; }
        public IRoleManager RoleManager => _roleManager;
        public IPartitionManager PartitionManager => _partitionManager;
        public MonitorCluster Cluster => cluster;

        private string _activeCoordinatorAddress;

        public string ActiveCoordinatorAddress
        {
            get { return _activeCoordinatorAddress; }
            private set { _activeCoordinatorAddress = value; }
        }

        public ClusterBehaviourCollection Behaviors => _behaviors;

        public IEnumerable<IClusterComponent> Components => _components;

        public T FindComponent<T>() where T : IClusterComponent
        {
            // Returns the first match in list order, or null when no component implements T.
            return _components.OfType<T>().FirstOrDefault();
        }

        public void Start()
        {
            lock (_startLocker)
            {
                _logger.Info($"Starting monitor cluster , address is:{cluster.LocalNode.BaseAddress}");
                try
                {
                    // Set before the components start, so reads during startup already see true.
                    // On failure it is reset and the exception is rethrown to the caller.
                    IsStarted = true;
                    StartComponents();
                    Started?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    IsStarted = false;
                    _logger.Error("Failed to start cluster", ex);
                    throw;
                }
            }
        }

        private void StartComponents()
        {
           // Order follows the list: a default runspace runner if one was created, then the
           // behaviour collection, then the caller's components, then any added through
           // RegisterComponenet before Start.
           _components.ForEach(comp=> 
           {
               _logger.Info($"Starting Componenet {comp.GetType().Name}");
               comp.Start();
           });
        }
        public ClusterController(MonitorCluster cluster, params IClusterComponent[] components)
        {
            // Must run before the token generator is built, because it assigns the TokensStats the
            // generator receives.
            BuildMonitorAuthStatsStatModel();
            _tokensGenerator = new TokenGeneratorServerSide(TokensStats);
            
            cluster.Controller = this;
            this.cluster = cluster;

            //Provide the cluster's object with access to the TokensStats
            this.cluster.TokensStats = TokensStats;
            this.cluster.TokenGeneratorServerSide = TokenGeneratorServerSide;

            _components = new List<IClusterComponent>();

            // A caller-supplied runner is reused and joins the list later with the other
            // components, after the behaviours. Otherwise a default runner is created and placed
            // first.
            var runspaceRunner = components.OfType<IBehaviorTaskRunspace>().FirstOrDefault();
            if (runspaceRunner == null)
            {
                runspaceRunner = new BehaviorTaskRunspace();
                _components.Add(runspaceRunner);
            }
            // The shared runspace has to exist before the behaviour collection, which is
            // constructed with it.
            _sharedRunspace = runspaceRunner.CreateSharedRunspace();

            _behaviors = new ClusterBehaviourCollection(cluster, _sharedRunspace);

            // With no arguments the base version registers nothing, and overrides run here. At
            // this point the caller's components are not yet in the list and the role, partition
            // and join fields are still null.
            RegisterBehaviors();
            _components.Add(_behaviors);

            components.ForEach(_components.Add);

            // Looked up only after every constructor component is in the list. Each stays null
            // when no component implements the interface.
            _roleManager = FindComponent<IRoleManager>();
            _partitionManager = FindComponent<IPartitionManager>();
            _joinManager = FindComponent<IClusterJoinProvider>();
        }

        public virtual void RegisterBehaviors(params IClusterBehavior[] behaviors)
        {
            behaviors.ForEach(m => RegisterBehavior(m));
        }

        public void RegisterBehavior(IClusterBehavior behavior)
        {
            // The behaviour gets the controller before it joins the collection.
            behavior.InitializeComponents(this);
            _behaviors.Add(behavior);
        }

        public void Dispose()
        {
            // Stop returns early if it already ran. After that the shared runspace and then every
            // component are disposed.
            Stop();
            _sharedRunspace.Dispose();
            _components.ForEach(c => c.Dispose());
        }

        public void Stop()
        {
            lock (_startLocker)
            {
                // Only the first caller proceeds. Checking and setting under the lock keeps two
                // concurrent Stops from both shutting down.
                if (_isDisposed)
                {
                    return;
                }
                _isDisposed = true;
            }
            try
            {
                // Raised outside the lock, and handler exceptions are swallowed so the components
                // still get stopped.
                Stopping?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
                //Don't wreck disposal
            }
            lock (_startLocker)
            {
                _logger.Info("Stoping Cluster");
                foreach (var comp in _components)
                {
                    comp.Stop();
                }
                // GetController may return null, in which case the event report and flush are
                // skipped.
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ClusterStopped", "ClusterMember");
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.Flush();
                cluster.Dispose();
            }
        }

        public void RegisterComponenet(IClusterComponent component)
        {
            // Components added here are not searched for role, partition or join managers, and are
            // started only if added before Start.
            _components.Add(component);
        }

        public void Init(ISystem system)
        {

            Cluster.AuthProvider = system.GetProvider<IAuthKeyPairProvider>();
            AuthenticationService = new AuthenticationService(TokenGeneratorServerSide, Cluster.AuthProvider);
            // Only components implementing IClusterControllerComponent are initialized, in list
            // order.
            _components.Where(c => c is IClusterControllerComponent).Cast<IClusterControllerComponent>().ForEach(comp =>
            {
                comp.Initialize(this, system);
            });
        }

        public System.Collections.Generic.IEnumerable<IHealthCheckReporter> GetAllHealthCheckReporters()
        {
            // Returns a copied list, so later component additions do not change what the caller
            // holds.
            return _components.OfType<IHealthCheckReporter>().ToList();
        }

        public ClusterNode FindSingleRole(eRole role)
        {
            var roleMask = (int)role;

            // The local node wins when its active mask shares any bit with the role. For example,
            // role 4 and mask 6 give 6 & 4 = 4, so the local node is returned. With mask 2 the
            // result is 0, and the first remote node carrying the flag is returned instead, or
            // null if none does.
            if ((RoleManager.GetRoleActivator().GetActiveRoleMask() & roleMask) != 0)
            {
                return Cluster.LocalNode;
            }
            return Cluster.Nodes.GetNodes().FirstOrDefault(c => c.Role.HasFlag(role));
        }

        public event EventHandler Started;
        public event EventHandler Stopping;
        public DateTime ActiveCoordinatorStarted
        {
            get { return _activeCoordinatorStarted; }
            set { _activeCoordinatorStarted = value; }
        }

        public long Revision
        {
            get { return _revision; }
            private set { _revision = value; }
        }

        public MonitorAuthStats TokensStats { get; private set; }

        public IService AuthEndpoint { get; private set; }




        /// <summary>
        /// This model tracks token creation(Authentication Service) for this monitor.
        /// </summary>
        private void BuildMonitorAuthStatsStatModel()
        {
            var statsModel = new ModelBuilder<MonitorAuthStats>().Module("m_tokens").
                AppendKeyValue("generated", m => m.Generated).AppendKeyValue("rejected_auth", m => m.RejectedAuth).
                AppendKeyValue("rejected_tokens", m => m.RejectedTokens).AppendKeyValue("missing", m => m.MissingTokens).BuildStatModel();

            // TokensStats is set even when no stats controller is registered, so the token
            // generator always gets a counters object. Only the model's registration is skipped.
            TokensStats = statsModel.State;
            CalnoRix.ZalriVio.Stats.IStatsController statsControler = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Stats.IStatsController>();
            if (statsControler == null)
            {
                return;
            }
            statsControler.AddStat(statsModel);
        }

        /// <summary>
        /// The open authentication service hosts an endpoint for the authenitcation service
        /// </summary>
        public IDisposable OpenAuthenticationService(int port)
        {
            _port = port;
            // With port 9000 the address becomes LocalHostAddress +
            // ":9000/MonitorAuthenticationService".
            var uri = string.Format("{0}:{1}/{2}", cluster.ServiceFactory.LocalHostAddress, port, "MonitorAuthenticationService");
            IService authEndpoint = cluster.ServiceFactory.CreateService<IAuthenticationService>(uri, AuthenticationService);
            AuthEndpoint = authEndpoint;
            authEndpoint.Faulted += _authListener_Faulted;

            // First fires after one minute and then every minute, calling ValidateAuthEndpoint.
            // Each call replaces the field with a new timer.
            _optimizeWorkingSetTimer = new Timer(_optimizeWorkingSetTimer_Elapsed, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));


            // The endpoint and an action that halts the timer go into the dispose container. The
            // method returns the endpoint itself, not the container entry.
            _disposeContainer.Add(authEndpoint);
            IDisposable result = _disposeContainer.Add(() =>
            {
               
                var result1 = _optimizeWorkingSetTimer.Change(Timeout.Infinite, Timeout.Infinite);
            });


            return authEndpoint;
        }

        private void _optimizeWorkingSetTimer_Elapsed(object state)
        {
            ValidateAuthEndpoint();
        }

        private void _authListener_Faulted(object sender, object e)
        {
            // Faults that arrive after Stop are ignored so a stopped controller does not reopen
            // its endpoint.
            if (_isDisposed)
            {
                return;
            }
            var _statsController = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Stats.IStatsController>();
            try
            {

                //Since communication errors might cause the listener to abort mid automatic reset
                //(when opening the service again) we kill the current listener first
                DisposeExistingListener();

                if (_statsController != null)
                {
                    _statsController.ReportError("ServiceFaulted", "net", $"authListener_Faulted event handler was called for Authentication service. A new service will be created");
                }

                //We can now safely try and reopen the listener
                this.OpenAuthenticationService(_port);

            }
            catch (Exception ex)
            {
                if (_statsController != null)
                {
                    _statsController.ReportError("ServiceFaulted", "net", $"function=_authListener_Faulted stack={ex.StackTrace} message={ex.Message}");
                }
                // Reopen failures are reported and logged but not rethrown, since this runs as an
                // event handler.
                _logger.Error($"function=_authListener_Faulted stack={ex.StackTrace} message={ex.Message}");

            }
        }

        private void DisposeExistingListener() 
        {
            try
            {
                // Errors are logged rather than thrown so the fault handler can still go on to
                // reopen the endpoint.
                AuthEndpoint.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error($"function=DisposeExistingListener stack={ex.StackTrace} message={ex.Message}");
            }
        }

        public void ValidateServiceEndpoints()
        {
            // Does nothing when the cluster has no local node; otherwise each listed service
            // checks its endpoint.
            Cluster.LocalNode?.ListServices().ForEach(service => service.ValidateEndpointByState());
        }

        public void ValidateAuthEndpoint()
        {
            AuthEndpoint.ValidateEndpointByState();
        }


    }

    /// <summary>
    /// Counters handed to the server-side token generator and published under the m_tokens stats
    /// module as generated, rejected_auth, rejected_tokens and missing.
    /// </summary>
    public class MonitorAuthStats
    {
        public int Generated;
        public int RejectedAuth;
        public int RejectedTokens;
        public int MissingTokens;
    }
}
