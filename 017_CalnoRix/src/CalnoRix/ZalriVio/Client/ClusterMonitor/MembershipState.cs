using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Authentication;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin.Claims;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts.ClusterRemoteProcedureCalls.RequestParams;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// This class represents the state of the member in relation to the replication topology available. 
    /// Each state is represented via its relationship with the reference instance. 
    /// State changes are triggered either as a result of the configuration changing or the replication topology mutating. 
    /// When a change is detected the current state instance is requested to move along the arcs represented by the MembershipType property
    /// to a neighbouring state that is more suited to the reality of the topology.
    /// </summary>
    public class MembershipState
    {
        /// <summary>
        /// Global unique ID increment value used to keep track of unique membership states.
        /// </summary>
        private static int _UniqueIDSeed;

        /// <summary>
        /// Each instance takes the next process-wide ID through Interlocked, so concurrent
        /// constructions never share one.
        /// </summary>
        public MembershipState(MasterClaim targetClaim, MembershipType position)
        {
            this.Claim = targetClaim;
            this.Position = position;
            // The ID is also publicly settable, so unique IDs hold only while no caller overwrites
            // it.
            this.ID = Interlocked.Increment(ref _UniqueIDSeed);
        }

        /// <summary>
        /// This is the base from where other required services are discovered through their own pre-determined ports.
        /// </summary>
        public MasterClaim Claim { get; set; }

        /// <summary>
        /// This indicates the qualified position of the witness in relation to the to-be-replicated topology.
        /// </summary>
        public MembershipType Position { get; set; }

        /// <summary>
        /// This is a the base used to discover the leader of the tracked sibling topology. 
        /// It is populated in exchange for the membership call if the witness is a Sibling and is returning the origin's highest revision Leader.
        /// </summary>
        public string LeaderBaseAddress { get; internal set; }

        /// <summary>
        /// This property is the unique id used to track the current state of the component.
        /// It is Key to the actual triggering of any of the following notifications.        
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// This adds the given resource to the exit container of this state
        /// </summary>
        /// <param name="resource"></param>
        public void DisposeOnExit(IDisposable resource)
        {
            // The resource is released when Exit disposes the container.
            this.__OnExit.Add(resource);
        }

        /// <summary>
        /// This registers the provided action with the exit container of this state
        /// </summary>
        /// <param name="action"></param>
        public void OnExit(Action action)
        {
            // The disarm handle is thrown away, so a registered exit action cannot be removed
            // before Exit.
            IDisposable disarm = this.__OnExit.Add(action);
        }

        /// <summary>
        /// This registrs the given action as an action to be executed when the state is activated.
        /// </summary>
        /// <param name="action"></param>
        public void OnActivation(Action action)
        {
            this.__OnActivation.Add(action);
        }

        /// <summary>
        /// This raises all activation registered actions
        /// </summary>
        public void Activate()
        {
            // Actions run in the order registered; if one throws, the rest are skipped but the
            // list is still cleared.
            try
            {
                this.__OnActivation.ForEach(action => action());
            }
            finally
            {
                // The list is cleared either way, so each registered action runs at most once even
                // if Activate is called again.
                this.ClearActivation();
            }
        }

        /// <summary>
        /// Removes all registered actions from the activation container
        /// </summary>
        protected void ClearActivation()
        {
            this.__OnActivation.Clear();
        }

        /// <summary>
        /// This raises all exit related notifications for the given instance.
        /// </summary>
        public void Exit()
        {
            // Disposing the container runs every exit resource and action together; activation
            // actions still pending are left in place.
            this.__OnExit.Dispose();
        }

        /// <summary>
        /// This container holds all disposable resources until the current membership state is exited.
        /// </summary>
        private DisposableContainer __OnExit = new DisposableContainer();

        /// <summary>
        /// This container holds all actions to be performed the next time the item is activated.
        /// </summary>
        private List<Action> __OnActivation = new List<Action>();
    }
}
