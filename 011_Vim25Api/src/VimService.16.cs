/*
 * Declares subscription points for the completion events of asynchronous web-service operations on
 * the VimService SOAP client: firmware configuration, graphics, health status, host image
 * acceptance, NIC binding, kernel modules, local users and groups, and service console
 * reservation. Each event uses custom add and remove accessors that combine the handler into, or
 * take it out of, a field of its own. Subscribing or unsubscribing sends no request and only
 * changes the stored delegate. Events in this listing each write to a distinct field, so attaching
 * a handler to one leaves the handler lists of the others untouched.
 */
namespace Vim25Api {
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public event QueryFirmwareConfigUploadURLCompletedEventHandler QueryFirmwareConfigUploadURLCompleted {
            // Combining with += builds a multicast delegate, so adding the same handler twice
            // makes it run twice, and adding null leaves the field as it was.
            add { pf += value; }
            // Removal takes out only the last matching occurrence; removing a handler never added
            // leaves the field unchanged, and removing the final handler sets the field back to
            // null.
            remove { pf -= value; }
        }
        
        /// <summary>
        /// To unsubscribe, pass the same delegate or an equal one, meaning the same target and
        /// method; a new lambda with identical code does not match, so the handler stays.
        /// </summary>
        public event RestoreFirmwareConfigurationCompletedEventHandler RestoreFirmwareConfigurationCompleted {
            add { pg += value; }
            remove { pg -= value; }
        }
        
        public event RefreshGraphicsManagerCompletedEventHandler RefreshGraphicsManagerCompleted {
            add { ph += value; }
            remove { ph -= value; }
        }
        
        public event IsSharedGraphicsActiveCompletedEventHandler IsSharedGraphicsActiveCompleted {
            add { pi += value; }
            remove { pi -= value; }
        }
        
        public event RefreshHealthStatusSystemCompletedEventHandler RefreshHealthStatusSystemCompleted {
            add { pj += value; }
            remove { pj -= value; }
        }
        
        public event ResetSystemHealthInfoCompletedEventHandler ResetSystemHealthInfoCompleted {
            add { pk += value; }
            remove { pk -= value; }
        }
        
        public event HostImageConfigGetAcceptanceCompletedEventHandler HostImageConfigGetAcceptanceCompleted {
            add { pl += value; }
            remove { pl -= value; }
        }
        
        public event HostImageConfigGetProfileCompletedEventHandler HostImageConfigGetProfileCompleted {
            add { pm += value; }
            remove { pm -= value; }
        }
        
        public event UpdateHostImageAcceptanceLevelCompletedEventHandler UpdateHostImageAcceptanceLevelCompleted {
            add { pn += value; }
            remove { pn -= value; }
        }
        
        /// <summary>
        /// The NIC events from here through UnbindVnicCompleted are separate, so a caller that
        /// wants the outcome of both binding and unbinding must subscribe to BindVnicCompleted and
        /// UnbindVnicCompleted individually.
        /// </summary>
        public event QueryVnicStatusCompletedEventHandler QueryVnicStatusCompleted {
            add { po += value; }
            remove { po -= value; }
        }
        
        public event QueryPnicStatusCompletedEventHandler QueryPnicStatusCompleted {
            add { pp += value; }
            remove { pp -= value; }
        }
        
        public event QueryBoundVnicsCompletedEventHandler QueryBoundVnicsCompleted {
            add { pq += value; }
            remove { pq -= value; }
        }
        
        public event QueryCandidateNicsCompletedEventHandler QueryCandidateNicsCompleted {
            add { pr += value; }
            remove { pr -= value; }
        }
        
        public event BindVnicCompletedEventHandler BindVnicCompleted {
            add { ps += value; }
            remove { ps -= value; }
        }
        
        public event UnbindVnicCompletedEventHandler UnbindVnicCompleted {
            add { pt += value; }
            remove { pt -= value; }
        }
        
        public event QueryMigrationDependenciesCompletedEventHandler QueryMigrationDependenciesCompleted {
            add { pu += value; }
            remove { pu -= value; }
        }
        
        /// <summary>
        /// QueryModulesCompleted, UpdateModuleOptionStringCompleted and
        /// QueryConfiguredModuleOptionStringCompleted keep handlers apart in pv, pw and px.
        /// </summary>
        public event QueryModulesCompletedEventHandler QueryModulesCompleted {
            add { pv += value; }
            remove { pv -= value; }
        }
        
        public event UpdateModuleOptionStringCompletedEventHandler UpdateModuleOptionStringCompleted {
            add { pw += value; }
            remove { pw -= value; }
        }
        
        public event QueryConfiguredModuleOptionStringCompletedEventHandler QueryConfiguredModuleOptionStringCompleted {
            add { px += value; }
            remove { px -= value; }
        }
        
        /// <summary>
        /// The user and group events from CreateUserCompleted to UnassignUserFromGroupCompleted
        /// follow the same pattern, using fields py through qe in order.
        /// </summary>
        public event CreateUserCompletedEventHandler CreateUserCompleted {
            add { py += value; }
            remove { py -= value; }
        }
        
        public event UpdateUserCompletedEventHandler UpdateUserCompleted {
            add { pz += value; }
            remove { pz -= value; }
        }
        
        public event CreateGroupCompletedEventHandler CreateGroupCompleted {
            add { qa += value; }
            remove { qa -= value; }
        }
        
        public event RemoveUserCompletedEventHandler RemoveUserCompleted {
            add { qb += value; }
            remove { qb -= value; }
        }
        
        public event RemoveGroupCompletedEventHandler RemoveGroupCompleted {
            add { qc += value; }
            remove { qc -= value; }
        }
        
        public event AssignUserToGroupCompletedEventHandler AssignUserToGroupCompleted {
            add { qd += value; }
            remove { qd -= value; }
        }
        
        public event UnassignUserFromGroupCompletedEventHandler UnassignUserFromGroupCompleted {
            add { qe += value; }
            remove { qe -= value; }
        }
        
        public event ReconfigureServiceConsoleReservationCompletedEventHandler ReconfigureServiceConsoleReservationCompleted {
            add { qf += value; }
            remove { qf -= value; }
        }
    }
}
