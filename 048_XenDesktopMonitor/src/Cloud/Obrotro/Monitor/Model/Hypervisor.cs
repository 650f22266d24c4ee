/*
 * Holds a hypervisor record: an identifier, a name, an integer lifecycle state code and
 * timestamps, plus the machines linked to it.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;

    public class Hypervisor
    {
        public Hypervisor()
        {
        }
        /// <summary>
        /// Sets the identifier, the state code and both dates. Name and Machines remain null until
        /// they are assigned.
        /// </summary>
        public static Hypervisor CreateHypervisor(Guid ID, int lifecycleState, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Hypervisor hypervisor = new Hypervisor();
            hypervisor.Id = ID;
            hypervisor.LifecycleState = lifecycleState;
            hypervisor.CreatedDate = createdDate;
            hypervisor.ModifiedDate = modifiedDate;
            return hypervisor;
        }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int LifecycleState { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public List<Machine> Machines { get; set; }
    }
}
