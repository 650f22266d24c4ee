/*
 * Holds one desktop group: an identifier, a name, integer kind, state, session and delivery codes,
 * a maintenance flag and timestamps. It also carries lists of its machines and applications and of
 * its raw and summarised resource utilization rows.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;

    public class DesktopGroup
    {
        public DesktopGroup()
        {
        }
        /// <summary>
        /// Fills only the non-nullable properties. Name and IsRemotePC stay null, and so do all
        /// four lists.
        /// </summary>
        public static DesktopGroup CreateDesktopGroup(Guid ID, int desktopKind, int lifecycleState, int sessionSupport, int deliveryType, bool isInMaintenanceMode, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            DesktopGroup desktopGroup = new DesktopGroup();
            desktopGroup.Id = ID;
            desktopGroup.DesktopKind = desktopKind;
            desktopGroup.LifecycleState = lifecycleState;
            desktopGroup.SessionSupport = sessionSupport;
            desktopGroup.DeliveryType = deliveryType;
            desktopGroup.IsInMaintenanceMode = isInMaintenanceMode;
            desktopGroup.CreatedDate = createdDate;
            desktopGroup.ModifiedDate = modifiedDate;
            return desktopGroup;
        }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Nullable<bool> IsRemotePC { get; set; }
        public int DesktopKind { get; set; }
        public int LifecycleState { get; set; }
        public int SessionSupport { get; set; }
        public int DeliveryType { get; set; }
        public bool IsInMaintenanceMode { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        /// <summary>
        /// Neither constructor creates these collections, so they are null on a new instance. Code
        /// that enumerates them must either guard for null or assign a list first.
        /// </summary>
        public List<Machine> Machines { get; set; }
        public List<Application> Applications { get; set; }
        public List<ResourceUtilization> ResourceUtilization { get; set; }
        public List<ResourceUtilizationSummary> ResourceUtilizationSummary { get; set; }
    }
}
