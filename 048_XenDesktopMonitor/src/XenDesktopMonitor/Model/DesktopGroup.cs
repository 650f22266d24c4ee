/*
 * Models one desktop group: an Id and name, integer kind, state, session-support and delivery
 * codes, a maintenance flag, record dates, and lists of its machines, applications and resource
 * utilization data. CreateDesktopGroup sets every non-nullable field, while Name, IsRemotePC and
 * all four lists stay null until they are assigned.
 */
using System;
using System.Collections.Generic;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{
    public class DesktopGroup
    {

        public DesktopGroup()
        {
        }

        public static DesktopGroup CreateDesktopGroup(Guid ID, int desktopKind, int lifecycleState, int sessionSupport, int deliveryType, Boolean isInMaintenanceMode, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            DesktopGroup desktopGroup = new DesktopGroup()
            {
                Id = ID,
                DesktopKind = desktopKind,
                LifecycleState = lifecycleState,
                SessionSupport = sessionSupport,
                DeliveryType = deliveryType,
                IsInMaintenanceMode = isInMaintenanceMode,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
            return desktopGroup;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public Nullable<bool> IsRemotePC { get; set; }

        public int DesktopKind { get; set; }

        /// <summary>
        /// 0.Active
        /// 1.Deleted
        /// </summary>
        public int LifecycleState { get; set; }

        public int SessionSupport { get; set; }

        public int DeliveryType { get; set; }

        /// <summary>
        /// Unlike Machine.IsInMaintenanceMode this flag is not nullable, so an unset value reads as
        /// false.
        /// </summary>
        public Boolean IsInMaintenanceMode { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public List<Machine> Machines { get; set; }

        public List<Application> Applications { get; set; }

        /// <summary>
        /// Individual samples and their summaries are kept in separate lists, and both lists are
        /// null rather than empty until filled.
        /// </summary>
        public List<ResourceUtilization> ResourceUtilization { get; set; }

        public List<ResourceUtilizationSummary> ResourceUtilizationSummary { get; set; }
    }
}
