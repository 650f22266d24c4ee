/*
 * Builds a Pool from a DesktopPool. It copies identity, type, source, assignment and provisioning
 * fields, then flattens four nested blocks into flat Pool properties: session settings, display
 * protocol settings, provisioning status and provisioning settings. Each block is read only when
 * present, so a missing one leaves its properties at their defaults. A null input is logged and
 * returns null.
 */
using System;
using log4net;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts a DesktopPool to a Pool object
    /// </summary>
    public class PoolConverter : IConverter<Pool, DesktopPool>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.PoolConverter");

        public Pool Convert (DesktopPool desktopPool)
        {
            if (desktopPool == null)
            {
                m_log.Warn("DesktopPool is null, cannot convert to Pool object.");
                return null;
            }

            // IsRDS is true only for the RDS pool type, and Type holds the enum name as text. Name
            // fills both Name and DesktopPoolName. UpdatedAt is epoch milliseconds, converted to
            // UTC and then to the local time zone.
            Pool pool = new Pool {
                Id = desktopPool.Id,
                Name = desktopPool.Name,
                IsRDS = desktopPool.Type == DesktopPoolType.RDS,
                Enabled = desktopPool.Enabled,
                Type = desktopPool.Type.ToString(),
                MachineSource = desktopPool.Source,
                UserAssignment = desktopPool.UserAssignment,
                AccessGroupId = desktopPool.AccessGroupId,
                GlobalEntitlementId = desktopPool.GlobalDesktopEntitlementId,
                ProvisioningEnabled = desktopPool.EnableProvisioning,
                FarmId = desktopPool.FarmId,
                LastModifiedTime = DateTimeOffset.FromUnixTimeMilliseconds(desktopPool.UpdatedAt).UtcDateTime.ToLocalTime(),
                SupportedSessionTypes = desktopPool.SessionType,
                DesktopPoolName = desktopPool.Name,
                VcenterId = desktopPool.VcenterId,
                DisplayName = desktopPool.DisplayName
            };

            //Flattened SessionSettings
            if (desktopPool.SessionSettings != null)
            {
                // Only the power policy and the disconnected-session timeout are taken from the
                // session settings, and the disconnected-session values become the AutomaticLogoff
                // properties.
                pool.PowerLogoffPolicy = desktopPool.SessionSettings.PowerPolicy;
                pool.AutomaticLogoffPolicy = desktopPool.SessionSettings.DisconnectedSessionTimeoutPolicy;
                pool.AutomaticLogoffMinutes = desktopPool.SessionSettings.DisconnectedSessionTimeoutMinutes;
            }

            //Flattened DisplayProtocolSettings
            if (desktopPool.DisplayProtocolSettings != null)
            {
                pool.DefaultDisplayProtocol = desktopPool.DisplayProtocolSettings.DefaultDisplayProtocol;
                pool.AllowUsersToChooseProtocol = desktopPool.DisplayProtocolSettings.AllowUsersToChooseProtocol;
                pool.MaxNumberOfMonitors = desktopPool.DisplayProtocolSettings.MaxNumberOfMonitors;
                // The VramSizeMb value lands in VRamSizeMB.
                pool.VRamSizeMB = desktopPool.DisplayProtocolSettings.VramSizeMb;
            }
            
            //Flattened ProvisioningStatusData
            if (desktopPool.ProvisioningStatusData != null)
            {
                // The instant-clone image states and the pending image's parent VM and snapshot
                // ids come from the status block, kept apart from the configured parent VM and
                // snapshot below.
                pool.LastProvisioningError = desktopPool.ProvisioningStatusData.LastProvisioningError;
                pool.InstantCloneCurrentImageState = desktopPool.ProvisioningStatusData.InstantCloneCurrentImageState;
                pool.InstantClonePendingImageState = desktopPool.ProvisioningStatusData.InstantClonePendingImageState;
                pool.PendingImageParentVmId = desktopPool.ProvisioningStatusData.InstantClonePendingImageParentVmId;
                pool.InstantClonePendingImageSnapshotId = desktopPool.ProvisioningStatusData.InstantClonePendingImageSnapshotId;
            }
            
            //Flattened ProvisioningSettings
            if (desktopPool.ProvisioningSettings != null)
            {
                // These hold the configured parent VM, base snapshot and template ids;
                // VmTemplateId becomes TemplateVmId.
                pool.ParentVmId = desktopPool.ProvisioningSettings.ParentVmId;
                pool.BaseSnapshotId = desktopPool.ProvisioningSettings.BaseSnapshotId;
                pool.TemplateVmId = desktopPool.ProvisioningSettings.VmTemplateId;
            }
                
            return pool;
        }
    }
}
