/*
 * Defines part of a SOAP client proxy, `VimService`, built on the .NET `SoapHttpClientProtocol`
 * base class, which sends requests to the address held in its `Url` property. This part sets a
 * default endpoint in the constructor and exposes one completion event per remote operation. Each
 * event keeps its subscribers in a private delegate field through explicit add and remove
 * accessors. Those fields are the only state shared between the accessors and any code that raises
 * the events. The class is partial, so more members can be declared in other declarations of the
 * same type.
 */
namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing store for `DestroyPropertyFilterCompleted`. Like every field here, it is null
        /// until a handler is added and becomes null again once the last handler is removed.
        /// </summary>
        private DestroyPropertyFilterCompletedEventHandler DestroyPropertyFilterCompletedEvent;
        
        /// <summary>
        /// Because the matching event has custom accessors, the event cannot be invoked by name;
        /// raising it means invoking this field, after checking it or a local copy for null.
        /// </summary>
        private CreateFilterCompletedEventHandler CreateFilterCompletedEvent;
        
        private RetrievePropertiesCompletedEventHandler RetrievePropertiesCompletedEvent;
        
        private CheckForUpdatesCompletedEventHandler CheckForUpdatesCompletedEvent;
        
        private WaitForUpdatesCompletedEventHandler WaitForUpdatesCompletedEvent;
        
        private CancelWaitForUpdatesCompletedEventHandler CancelWaitForUpdatesCompletedEvent;
        
        private WaitForUpdatesExCompletedEventHandler WaitForUpdatesExCompletedEvent;
        
        private RetrievePropertiesExCompletedEventHandler RetrievePropertiesExCompletedEvent;
        
        /// <summary>
        /// Each field has its own delegate type, so the compiler only accepts handlers whose
        /// signature matches that specific operation's completion type.
        /// </summary>
        private ContinueRetrievePropertiesExCompletedEventHandler ContinueRetrievePropertiesExCompletedEvent;
        
        private CancelRetrievePropertiesExCompletedEventHandler CancelRetrievePropertiesExCompletedEvent;
        
        private CreatePropertyCollectorCompletedEventHandler CreatePropertyCollectorCompletedEvent;
        
        private DestroyPropertyCollectorCompletedEventHandler DestroyPropertyCollectorCompletedEvent;
        
        private AddAuthorizationRoleCompletedEventHandler AddAuthorizationRoleCompletedEvent;
        
        private RemoveAuthorizationRoleCompletedEventHandler RemoveAuthorizationRoleCompletedEvent;
        
        private UpdateAuthorizationRoleCompletedEventHandler UpdateAuthorizationRoleCompletedEvent;
        
        private MergePermissionsCompletedEventHandler MergePermissionsCompletedEvent;
        
        private RetrieveRolePermissionsCompletedEventHandler RetrieveRolePermissionsCompletedEvent;
        
        private RetrieveEntityPermissionsCompletedEventHandler RetrieveEntityPermissionsCompletedEvent;
        
        private RetrieveAllPermissionsCompletedEventHandler RetrieveAllPermissionsCompletedEvent;
        
        private SetEntityPermissionsCompletedEventHandler SetEntityPermissionsCompletedEvent;
        
        private ResetEntityPermissionsCompletedEventHandler ResetEntityPermissionsCompletedEvent;
        
        private RemoveEntityPermissionCompletedEventHandler RemoveEntityPermissionCompletedEvent;
        
        private HasPrivilegeOnEntityCompletedEventHandler HasPrivilegeOnEntityCompletedEvent;
        
        private HasPrivilegeOnEntitiesCompletedEventHandler HasPrivilegeOnEntitiesCompletedEvent;
        
        /// <summary>
        /// Holds handlers for `ReconfigureCluster_Task`; the underscore is part of the name and is
        /// carried into the event and delegate type names.
        /// </summary>
        private ReconfigureCluster_TaskCompletedEventHandler ReconfigureCluster_TaskCompletedEvent;
        
        private ApplyRecommendationCompletedEventHandler ApplyRecommendationCompletedEvent;
        
        /// <summary>
        /// Last backing field; every field in this part pairs with exactly one public event below
        /// of the same name minus the `Event` suffix.
        /// </summary>
        private CancelRecommendationCompletedEventHandler CancelRecommendationCompletedEvent;
        
        /// <summary>
        /// Runs the implicit base `SoapHttpClientProtocol` constructor first, then replaces its
        /// endpoint.
        /// </summary>
        public VimService() {
            // Default endpoint on the local machine over HTTPS at `/sdk/vimService`. A caller
            // targeting another server must assign `Url` before sending any request, since this
            // constructor takes no address.
            this.Url = "https://localhost/sdk/vimService";
        }

        /// <summary>
        /// Explicit accessors route subscription to the private field rather than a
        /// compiler-generated one. `+=` and `-=` on a delegate call `Delegate.Combine` and
        /// `Delegate.Remove`, and each call builds a new delegate instance instead of changing the
        /// old one.
        /// </summary>
        public event DestroyPropertyFilterCompletedEventHandler DestroyPropertyFilterCompleted {
            // Adding a null handler leaves the list unchanged. Adding the same handler twice
            // stores it twice, so it would run twice each time the event is raised.
            add { this.DestroyPropertyFilterCompletedEvent += value; }
            // Removing a handler that was never added does nothing and throws no exception. If a
            // handler was added twice, one removal drops only its last occurrence.
            remove { this.DestroyPropertyFilterCompletedEvent -= value; }
        }

        public event CreateFilterCompletedEventHandler CreateFilterCompleted {
            add { this.CreateFilterCompletedEvent += value; }
            remove { this.CreateFilterCompletedEvent -= value; }
        }

        public event RetrievePropertiesCompletedEventHandler RetrievePropertiesCompleted {
            add { this.RetrievePropertiesCompletedEvent += value; }
            remove { this.RetrievePropertiesCompletedEvent -= value; }
        }

        public event CheckForUpdatesCompletedEventHandler CheckForUpdatesCompleted {
            add { this.CheckForUpdatesCompletedEvent += value; }
            remove { this.CheckForUpdatesCompletedEvent -= value; }
        }

        /// <summary>
        /// Handlers on a multicast delegate run in the order they were subscribed, so with handlers
        /// A then B, A runs first.
        /// </summary>
        public event WaitForUpdatesCompletedEventHandler WaitForUpdatesCompleted {
            add { this.WaitForUpdatesCompletedEvent += value; }
            remove { this.WaitForUpdatesCompletedEvent -= value; }
        }

        /// <summary>
        /// Kept as a separate event from `WaitForUpdatesCompleted`, so handlers subscribed to one
        /// are never invoked through the other.
        /// </summary>
        public event CancelWaitForUpdatesCompletedEventHandler CancelWaitForUpdatesCompleted {
            add { this.CancelWaitForUpdatesCompletedEvent += value; }
            remove { this.CancelWaitForUpdatesCompletedEvent -= value; }
        }

        public event WaitForUpdatesExCompletedEventHandler WaitForUpdatesExCompleted {
            add { this.WaitForUpdatesExCompletedEvent += value; }
            remove { this.WaitForUpdatesExCompletedEvent -= value; }
        }

        /// <summary>
        /// The `Ex` operations have their own events apart from the non-`Ex` ones above. A handler
        /// wanting both completions must subscribe to each event.
        /// </summary>
        public event RetrievePropertiesExCompletedEventHandler RetrievePropertiesExCompleted {
            add { this.RetrievePropertiesExCompletedEvent += value; }
            remove { this.RetrievePropertiesExCompletedEvent -= value; }
        }

        public event ContinueRetrievePropertiesExCompletedEventHandler ContinueRetrievePropertiesExCompleted {
            add { this.ContinueRetrievePropertiesExCompletedEvent += value; }
            remove { this.ContinueRetrievePropertiesExCompletedEvent -= value; }
        }

        public event CancelRetrievePropertiesExCompletedEventHandler CancelRetrievePropertiesExCompleted {
            add { this.CancelRetrievePropertiesExCompletedEvent += value; }
            remove { this.CancelRetrievePropertiesExCompletedEvent -= value; }
        }

        public event CreatePropertyCollectorCompletedEventHandler CreatePropertyCollectorCompleted {
            add { this.CreatePropertyCollectorCompletedEvent += value; }
            remove { this.CreatePropertyCollectorCompletedEvent -= value; }
        }

        public event DestroyPropertyCollectorCompletedEventHandler DestroyPropertyCollectorCompleted {
            add { this.DestroyPropertyCollectorCompletedEvent += value; }
            remove { this.DestroyPropertyCollectorCompletedEvent -= value; }
        }

        /// <summary>
        /// The permission and role events follow the same pattern. Subscribing through this
        /// accessor affects only this `VimService` instance, because the backing field is an
        /// instance field.
        /// </summary>
        public event AddAuthorizationRoleCompletedEventHandler AddAuthorizationRoleCompleted {
            add { this.AddAuthorizationRoleCompletedEvent += value; }
            remove { this.AddAuthorizationRoleCompletedEvent -= value; }
        }

        public event RemoveAuthorizationRoleCompletedEventHandler RemoveAuthorizationRoleCompleted {
            add { this.RemoveAuthorizationRoleCompletedEvent += value; }
            remove { this.RemoveAuthorizationRoleCompletedEvent -= value; }
        }

        public event UpdateAuthorizationRoleCompletedEventHandler UpdateAuthorizationRoleCompleted {
            add { this.UpdateAuthorizationRoleCompletedEvent += value; }
            remove { this.UpdateAuthorizationRoleCompletedEvent -= value; }
        }

        public event MergePermissionsCompletedEventHandler MergePermissionsCompleted {
            add { this.MergePermissionsCompletedEvent += value; }
            remove { this.MergePermissionsCompletedEvent -= value; }
        }

        public event RetrieveRolePermissionsCompletedEventHandler RetrieveRolePermissionsCompleted {
            add { this.RetrieveRolePermissionsCompletedEvent += value; }
            remove { this.RetrieveRolePermissionsCompletedEvent -= value; }
        }

        public event RetrieveEntityPermissionsCompletedEventHandler RetrieveEntityPermissionsCompleted {
            add { this.RetrieveEntityPermissionsCompletedEvent += value; }
            remove { this.RetrieveEntityPermissionsCompletedEvent -= value; }
        }

        public event RetrieveAllPermissionsCompletedEventHandler RetrieveAllPermissionsCompleted {
            add { this.RetrieveAllPermissionsCompletedEvent += value; }
            remove { this.RetrieveAllPermissionsCompletedEvent -= value; }
        }

        public event SetEntityPermissionsCompletedEventHandler SetEntityPermissionsCompleted {
            add { this.SetEntityPermissionsCompletedEvent += value; }
            remove { this.SetEntityPermissionsCompletedEvent -= value; }
        }

        public event ResetEntityPermissionsCompletedEventHandler ResetEntityPermissionsCompleted {
            add { this.ResetEntityPermissionsCompletedEvent += value; }
            remove { this.ResetEntityPermissionsCompletedEvent -= value; }
        }

        public event RemoveEntityPermissionCompletedEventHandler RemoveEntityPermissionCompleted {
            add { this.RemoveEntityPermissionCompletedEvent += value; }
            remove { this.RemoveEntityPermissionCompletedEvent -= value; }
        }

        public event HasPrivilegeOnEntityCompletedEventHandler HasPrivilegeOnEntityCompleted {
            add { this.HasPrivilegeOnEntityCompletedEvent += value; }
            remove { this.HasPrivilegeOnEntityCompletedEvent -= value; }
        }

        /// <summary>
        /// Separate from `HasPrivilegeOnEntityCompleted` at the field level, so the two completions
        /// never share a handler list.
        /// </summary>
        public event HasPrivilegeOnEntitiesCompletedEventHandler HasPrivilegeOnEntitiesCompleted {
            add { this.HasPrivilegeOnEntitiesCompletedEvent += value; }
            remove { this.HasPrivilegeOnEntitiesCompletedEvent -= value; }
        }

        public event ReconfigureCluster_TaskCompletedEventHandler ReconfigureCluster_TaskCompleted {
            add { this.ReconfigureCluster_TaskCompletedEvent += value; }
            remove { this.ReconfigureCluster_TaskCompletedEvent -= value; }
        }

        public event ApplyRecommendationCompletedEventHandler ApplyRecommendationCompleted {
            add { this.ApplyRecommendationCompletedEvent += value; }
            remove { this.ApplyRecommendationCompletedEvent -= value; }
        }

        /// <summary>
        /// Last event of this part. It follows the same rules as the others: a null field means no
        /// subscribers, and removing the final handler resets it to null.
        /// </summary>
        public event CancelRecommendationCompletedEventHandler CancelRecommendationCompleted {
            add { this.CancelRecommendationCompletedEvent += value; }
            remove { this.CancelRecommendationCompletedEvent -= value; }
        }
    }
}
