/*
 * Carries the counts and settings read for one desktop group. The constructor sets nothing, so
 * counts start at 0, flags at false, and the enums at their zero members.
 */
using System;
using System.Management.Automation.Runspaces;
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor.DataUnits
{
    public class DesktopGroupData
    {
        public DesktopGroupData()
        {
        }

        public string Name { get; set; }

        public Guid UUID { get; set; }

        /// <summary>
        /// Reads as Private (0) when not assigned.
        /// </summary>
        public DesktopKind DesktopKind { get; set; }

        /// <summary>
        /// Reads as DesktopsOnly (0) when not assigned.
        /// </summary>
        public DeliveryType DeliveryType { get; set; }

        public bool InMaintenanceMode { get; set; }

        public bool Enabled { get; set; }

        public int Sessions { get; set; }

        public int TotalApplications { get; set; }

        public string MinimumFunctionalLevel{ get; set; }

        /// <summary>
        /// Nothing here links this total to the per-state desktop counts that follow.
        /// </summary>
        public int TotalDesktops { get; set; }

        public int DesktopsAvailable{ get; set; }

        public int DesktopsDisconnected{ get; set; }

        public int DesktopsInUse{ get; set; }

        public int DesktopsNeverRegistered{ get; set; }

        public int DesktopsPreparing{ get; set; }

        public int DesktopsUnregistered { get; set; }

        public bool IsRemotePC { get; set; }

        public SessionSupport SessionSupport { get; set; }

        public int FailedSessionsCountPerHour { get; set; }


    }
}
