/*
 * Holds one desktop group record as plain settable properties, with a static factory that fills
 * the required value-type fields, and lists that link it to machines, applications and resource
 * utilization records. No logic runs on get or set, so nothing here validates values or keeps the
 * lists in step with the foreign keys on the linked records.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;

    public class DesktopGroup
    {
        #region Model

        /// <summary>
        /// Creates an instance of DesktopGroup class.
        /// </summary>
        public static global::Cloud.Obrotro.Monitor.Model.DesktopGroup CreateDesktopGroup(global::System.Guid @ID, global::System.Int32 @desktopKind, global::System.Int32 @lifecycleState, global::System.Int32 @sessionSupport, global::System.Int32 @deliveryType, global::System.Boolean @isInMaintenanceMode, global::System.DateTimeOffset @createdDate, global::System.DateTimeOffset @modifiedDate)
        {
            // Name, IsRemotePC and all four lists are left at their defaults (null), so callers
            // must assign a list before adding to it.
            global::Cloud.Obrotro.Monitor.Model.DesktopGroup desktopGroup = new global::Cloud.Obrotro.Monitor.Model.DesktopGroup();
            desktopGroup.Id = @ID;
            desktopGroup.DesktopKind = @desktopKind;
            desktopGroup.LifecycleState = @lifecycleState;
            desktopGroup.SessionSupport = @sessionSupport;
            desktopGroup.DeliveryType = @deliveryType;
            desktopGroup.IsInMaintenanceMode = @isInMaintenanceMode;
            desktopGroup.CreatedDate = @createdDate;
            desktopGroup.ModifiedDate = @modifiedDate;
            return desktopGroup;
        }

        public global::System.Guid Id { get; set; }

        public global::System.String Name { get; set; }

        public global::System.Boolean? IsRemotePC { get; set; }

        /// <summary>
        /// Stored as a raw integer code, as are the three properties after it; no check limits any
        /// of them to a set of values.
        /// </summary>
        public global::System.Int32 DesktopKind { get; set; }

        public global::System.Int32 LifecycleState { get; set; }

        public global::System.Int32 SessionSupport { get; set; }

        public global::System.Int32 DeliveryType { get; set; }

        public global::System.Boolean IsInMaintenanceMode { get; set; }

        public global::System.DateTimeOffset CreatedDate { get; set; }

        public global::System.DateTimeOffset ModifiedDate { get; set; }

        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.Machine> Machines { get; set; }

        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.Application> Applications { get; set; }

        /// <summary>
        /// Null unless assigned; the ResourceUtilization and ResourceUtilizationSummary records
        /// point back here through their own DesktopGroupId and DesktopGroup, which are set
        /// independently of this list.
        /// </summary>
        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ResourceUtilization> ResourceUtilization { get; set; }

        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ResourceUtilizationSummary> ResourceUtilizationSummary { get; set; }

        #endregion
    }
}
