/*
 * Builds a Farm from a FarmInfo. It copies identity and access fields, then flattens the nested
 * session, automated-farm, provisioning-status and display-protocol settings into flat properties.
 * Each nested block is read only when present, so a missing block leaves the matching Farm
 * properties at their defaults. A null input is logged and returns null.
 */
using log4net;
using ZalriVio.Horizon.API;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts a FarmInfo to a Farm object
    /// </summary>
    public class FarmConverter : IConverter<Farm, FarmInfo>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.FarmConverter");

        public Farm Convert(FarmInfo farmInfo)
        {
            if (farmInfo == null)
            {
                m_log.Warn("FarmInfo is null, cannot convert to Farm object.");
                return null;
            }
            
            // IsRDS compares Type to "RDS" ignoring case, so "rds" also matches. MachineSource is
            // "INSTANT_CLONE_ENGINE" whenever automated settings exist and empty otherwise. Id
            // fills both Id and FarmId.
            Farm farm = new Farm
            {
                Id = farmInfo.Id,
                Name = farmInfo.Name,
                Enabled = farmInfo.Enabled,
                Type = farmInfo.Type,
                IsRDS = string.Compare(farmInfo.Type, "RDS", System.StringComparison.InvariantCultureIgnoreCase) == 0,
                MachineSource = farmInfo.AutomatedFarmSettings != null ? "INSTANT_CLONE_ENGINE" : "",
                AccessGroupId = farmInfo.AccessGroupId,
                FarmId = farmInfo.Id,
                PoolId = farmInfo.DesktopPoolId
            };

            // Read and save Session-Policy and related timeouts.
            if (farmInfo.SessionSettings != null)
            {
                // Disconnected-session values go to the AutomaticLogoff properties, and
                // empty-session values go to the EmptySession ones.
                farm.AutomaticLogoffPolicy = farmInfo.SessionSettings.DisconnectedSessionTimeoutPolicy;
                farm.AutomaticLogoffMinutes = farmInfo.SessionSettings.DisconnectedSessionTimeoutMinutes;
                farm.EmptySessionPolicy = farmInfo.SessionSettings.EmptySessionTimeoutPolicy;
                farm.EmptySessionTimeout = farmInfo.SessionSettings.EmptySessionTimeoutMinutes;
            }

            if (farmInfo.AutomatedFarmSettings != null)
            {
                farm.VCenterId = farmInfo.AutomatedFarmSettings.VcenterId;

                // Process provisioning/Instant Pool type farms
                if (farmInfo.AutomatedFarmSettings.ProvisioningStatusData != null)
                {
                    // EnableProvisioning sits on the automated settings, but it is copied only
                    // when provisioning status data is also present; otherwise it keeps its
                    // default.
                    farm.ProvisioningEnabled = farmInfo.AutomatedFarmSettings.EnableProvisioning;
                    farm.LastProvisioningError = farmInfo.AutomatedFarmSettings.ProvisioningStatusData.LastProvisioningError;
                    farm.InstantClonePendingImageState = farmInfo.AutomatedFarmSettings.ProvisioningStatusData.InstantClonePendingImageState;
                    farm.InstantCloneCurrentImageState = farmInfo.AutomatedFarmSettings.ProvisioningStatusData.InstantCloneCurrentImageState;
                    farm.PendingImageParentVmId = farmInfo.AutomatedFarmSettings.ProvisioningStatusData.InstantClonePendingImageParentVmId;
                    farm.InstantClonePendingImageSnapshotId = farmInfo.AutomatedFarmSettings.ProvisioningStatusData.InstantClonePendingImageSnapshotId;
                }
            }

            // A null DisplayProtocolSettings gives a null default protocol instead of an
            // exception.
            farm.DefaultDisplayProtocol = farmInfo.DisplayProtocolSettings?.DefaultDisplayProtocol;

            return farm;
        }
    }
}
