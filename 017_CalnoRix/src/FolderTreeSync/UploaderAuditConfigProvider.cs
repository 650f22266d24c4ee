/*
 * Builds the audit configuration for uploader settings, clearing the default audited properties
 * and auditing only the legacy and streaming upload flags, the bandwidth limit and its limited
 * flag, and the schedule id, each under a display label.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal class UploaderAuditConfigProvider
    {
        public AuditDetailsBuilderConfig<UploaderSettingsModel> CreateAuditConfig()
        {
            return new AuditDetailsBuilderConfig<UploaderSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Uploader Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.Enable, "Upload data for historical VDI & DaaS reports (old pipe)", false)
                .WithCustomAuditProperty(x => x.StreamingEnable, "Enable data upload for Streaming reports", false)
                .WithCustomAuditProperty(x => x.BandwidthSettings.Limit, "Upload Bandwidth Limit", true)
                .WithCustomAuditProperty(x => x.BandwidthSettings.IsLimited, "Is Upload Bandwidth Limited", true)
                .WithCustomAuditProperty<IScheduleTranslator, string>(x => x.ScheduleSettings.ScheduleId, "Upload Schedule", true);
        }
    }
}
