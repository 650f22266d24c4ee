/*
 * Picks the default email template for an incident trigger and returns it as a fixed identifier
 * string. Advanced triggers skip the type lookup. Simple triggers are matched by incident type,
 * with many types sharing one identifier. Types not listed get an empty string, which callers must
 * treat as having no default.
 */
using CalnoRix.Common;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Incidents
{
    public class IncidentEmailTemplate
    {
        public IncidentEmailTemplate()
        {
        }
        /// <summary>
        /// isAdvancedTrigger is checked before type, so an advanced trigger gets the same
        /// identifier whatever its type. For example, SCSIExceptionErrors returns that identifier
        /// whether the trigger is advanced or simple, while HostAvailability returns it only when
        /// advanced.
        /// </summary>
        public static string GetDefaultTemplateByTriggerType(eIncidentType type, bool isAdvancedTrigger)
        {
            if (isAdvancedTrigger)
            {
                return "56830F1A-7FC9-4ED7-A6EF-48400BCF9534";
            }
            switch (type)
            {
                case eIncidentType.HostAvailability:
                case eIncidentType.HypervisorAvailability:
                case eIncidentType.HypervisorCPUHW:
                case eIncidentType.HypervisorConsumedMemory:
                case eIncidentType.HypervisorDropRate:
                case eIncidentType.HypervisorPercentUsed:
                case eIncidentType.VmLicenseServer:
                case eIncidentType.VmMemoryUtilization4:
                case eIncidentType.VmSession:
                case eIncidentType.HostGeneralProblem:
                case eIncidentType.SqlAlwaysOn:
                case eIncidentType.ApplicationInstanceNotFunctional:
                case eIncidentType.ApplicationInstanceDown:
                case eIncidentType.ReceiveDeliverPayloadsToHostTotalTime:
                case eIncidentType.ReceiveDeliverPayloadsToHostCount:
                case eIncidentType.VmAvailability:
                case eIncidentType.VmDiskSpaceAllocated:
                case eIncidentType.VmSessionStatus:
                case eIncidentType.MachinePowerStateChanged:
                case eIncidentType.PVDMachineAvailability:
                case eIncidentType.VMMemorySelfBalloonGlobalDrops:
                case eIncidentType.VMMemorySelfBalloonTargetSetFail:
                case eIncidentType.VMMemorySelfBalloonTargetSetSuccess:
                case eIncidentType.PunchInStatisticsInbound:
                case eIncidentType.PunchInsTaggingRules:
                case eIncidentType.PunchInsMasterStatusCode:
                case eIncidentType.PunchInsRequestStatus:
                    // This identifier is shared by the availability, hypervisor, VM session and
                    // punch-in types grouped above. A value added to eIncidentType falls to the
                    // default branch until it is listed here or below.
                    return "C91C1F34-2225-4291-AAF3-23EA0D99E5FD";
                case eIncidentType.ApplicationInstanceCrashs:
                    return "78CDEB11-C282-40BB-9780-64362C46FB20";
                case eIncidentType.AppDisconnected:
                    return "5D9F6047-6400-46E7-894A-BBAD85F39060";
                case eIncidentType.ExchangeMonitoring:
                    return "7DC97D4D-84D6-47B5-A83B-FCB7865B331C";
                case eIncidentType.HypervisorFreeSpace:
                    return "95F26D32-C42E-4276-88F6-1FCB89D70051";
                case eIncidentType.OfficeOutlookCache:
                    return "D3D55754-A05F-4538-A397-E9D83ACEED11";
                case eIncidentType.OfficeOutlookEventQueue:
                    return "547668E0-DD86-432E-8E51-385CF7293977";
                case eIncidentType.VmExchangeLogDiskFreeSpace:
                    return "AB410A8E-E488-4B0C-A2BC-11F6402FD1D7";
                case eIncidentType.VmVolumeFreeSpaceInMB:
                    return "12B55319-FDAA-490F-A496-25BDCB656F11";
                case eIncidentType.SCSIExceptionErrors:
                case eIncidentType.PunchInStatisticsOutbound:
                case eIncidentType.PunchInsServiceStatus:
                    // This is the same identifier as the advanced-trigger branch, so these three
                    // types get the advanced template even for simple triggers.
                    return "56830F1A-7FC9-4ED7-A6EF-48400BCF9534";
                default:
                    {
                        // Returns empty rather than null, so callers can store or compare the
                        // result without a null check but must test for empty to learn that no
                        // default exists.
                        return string.Empty;
                    }
            }

        }

    }
}
