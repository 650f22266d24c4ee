using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for Hypervisors in the schema.
    /// </summary>
    public class Hypervisor
    {
        /// <summary>
        /// Create a new Hypervisor object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="lifecycleState">Initial value of the LifecycleState property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static Hypervisor CreateHypervisor(global::System.Guid ID, int lifecycleState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Only the id, lifecycle state and the two dates are required; Name and Machines stay
            // null until filled.
            Hypervisor hypervisor = new Hypervisor();
            hypervisor.Id = ID;
            hypervisor.LifecycleState = lifecycleState;
            hypervisor.CreatedDate = createdDate;
            hypervisor.ModifiedDate = modifiedDate;
            return hypervisor;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public global::System.Guid Id { get; set; }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// There are no comments for Property LifecycleState in the schema.
        /// </summary>
        public int LifecycleState { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Machines is null, not empty, when the relation was not loaded.
        /// </summary>
        public List<Machine> Machines { get; set; }
    }
}
