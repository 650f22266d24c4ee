/*
 * Fills an event record with details taken from VDA data. The two EnrichFromVda overloads differ
 * only in how they get the session count, then share Enrich. Enrich copies site, catalog, group,
 * hypervisor, version, IP, folder and host id only where the target lacks them. It always
 * overwrites the maintenance flag, session count and enriched marker. EnrichSite copies just the
 * two site fields.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.XenDesktop;

namespace A;

internal static class VdaRecordEnricher
{
    public static void EnrichFromVda(ZalriVioRecordData record, paXDVDARecord vdaRecord)
    {
        ZalriVioRecordData vdaData = vdaRecord.GetRecordData();
        // The record data is fetched once and used both for the counter and for the copying.
        float sessionCount = GetCounterValue(vdaData, "xduserSessions");
        Enrich(record, vdaData, sessionCount);
    }

    public static void EnrichFromVda(ZalriVioRecordData record, ZalriVioRecordData vdaData)
    {
        // For example, 3 active and 2 disconnected sessions give 5; a missing counter adds 0.
        float sessionCount = GetCounterValue(vdaData, "oActiveSessions") + GetCounterValue(vdaData, "oDisconnectedSessions");
        Enrich(record, vdaData, sessionCount);
    }

    private static void Enrich(ZalriVioRecordData record, ZalriVioRecordData vdaData, float sessionCount)
    {
        MaintenanceModeEnum maintenanceModeEnum = MaintenanceModeEnum.Off;
        MaintenanceModeEnum value;
        // A missing or unparsable value keeps the Off default, and only On sets the flag below.
        if (Enum.TryParse<MaintenanceModeEnum>((string)vdaData.GetPropertyValueOrDefault("xdMaintenceMode", null), out value))
        {
            maintenanceModeEnum = value;
        }
        CopySiteProperties(record, vdaData);
        CopyIfMissing(vdaData, "XDeskCatalogName", record, "MachineCatalogName");
        CopyIfMissing(vdaData, "DeliveryGroupId", record, "DeliveryGroupId");
        CopyIfMissing(vdaData, "XDeskGroup", record, "DeliveryGroupName");
        CopyIfMissing(vdaData, "HostName", record, "HypervisorName");
        CopyIfMissing(vdaData, "XDeskVDAversion", record, "VDAAgentVersion");
        CopyIfMissing(vdaData, "sIPAddresses", record, "VDAIP");
        CopyIfMissing(vdaData, "xdVDAFolderPath", record, "VolatileFolderPath");
        CopyIfMissing(vdaData, "ObjectGuid", record, "VDAHostId");
        // These three properties are overwritten on every call, unlike the copy-if-missing fields,
        // so they reflect the latest VDA data.
        record.AddOrUpdateProperty("VDAInMaintenanceMode", maintenanceModeEnum == MaintenanceModeEnum.On);
        record.AddOrUpdateProperty("UserSessionCount", new PerfCounterUpdateRequest(sessionCount, string.Empty));
        record.AddOrUpdateProperty("EnrichedFromVDA", true);
    }

    public static void EnrichSite(ZalriVioRecordData record, ZalriVioRecordData vdaData)
    {
        CopySiteProperties(record, vdaData);
    }

    private static void CopySiteProperties(ZalriVioRecordData record, ZalriVioRecordData vdaData)
    {
        CopyIfMissing(vdaData, "XDSiteGuid", record, "XDSiteGuid");
        CopyIfMissing(vdaData, "xdSiteName", record, "xdSiteName");
    }

    private static void CopyIfMissing(ZalriVioRecordData source, string sourceKey, ZalriVioRecordData target, string targetKey)
    {
        object propertyValueOrDefault = source.GetPropertyValueOrDefault(sourceKey, null);
        // A null source value never clears or changes the target.
        if (propertyValueOrDefault == null)
        {
            return;
        }
        object obj = target.GetPropertyValueOrDefault(targetKey, null);
        if (obj != null)
        {
            string text = obj as string;
            if (text == null || !string.IsNullOrWhiteSpace(text))
            {
                return;
            }
        }
        target.AddOrUpdateProperty(targetKey, propertyValueOrDefault);
    }

    private static float GetCounterValue(ZalriVioRecordData data, string key)
    {
        object propertyValueOrDefault = data.GetPropertyValueOrDefault(key, null);
        // A value that is absent or not PerfData counts as 0.
        PerfData perfData = propertyValueOrDefault as PerfData;
        if (perfData == null)
        {
            return 0f;
        }
        return perfData.fCurrentValue;
    }
}
