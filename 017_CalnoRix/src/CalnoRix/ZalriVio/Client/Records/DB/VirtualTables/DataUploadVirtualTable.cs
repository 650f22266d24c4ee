/*
 * Presents the data upload settings as a single-row virtual table named DataUpload. Discover
 * gathers the public configuration, the Solve configuration, the uploader settings and the
 * organization manager into one DataUploadFields object. DefineFields then renders every column as
 * a string, and each column handles missing pieces through null-conditional chains.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class DataUploadVirtualTable : VirtualTableBase
    {
        #region Ctor

        public DataUploadVirtualTable()
        {
        }

        #endregion Ctor

        #region Overrides
		
        public override string Name
        {
            get { return "DataUpload"; }
        }

        public override System.Collections.IEnumerable Discover()
        {
            // TryGetService is used here while the other two lookups use GetService, so the public
            // configuration may be null. The column definitions tolerate that.
            var publicConfiguration = ServiceDirector.TryGetService<IPublicConfiguration>();
            var solveConfigurationComponent = ServiceDirector.GetService<ISolveConfigurationComponent>();
            var uploaderSettingsComponent = ServiceDirector.GetService<IUploaderSettingsComponent>();

            var res = new DataUploadFields
            {
                PublicConFig = publicConfiguration,
                SolveConfig = solveConfigurationComponent.SolveConfiguration,
                UploaderSettingsConfig = uploaderSettingsComponent.Object,
                OrgManager = OrganizationManagerAdapter.OrganizationManager
            };

            // Discover is an iterator, so these services are resolved only when the table is
            // enumerated. It always yields exactly one row.
            yield return res;
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            // If the settings object is missing, the null-conditional chain skips ToString and the
            // cell is null rather than "True" or "False".
            Define<DataUploadFields, string>(builder, "EnableHistoricalUpload", v => v?.UploaderSettingsConfig?.Enable.ToString());
            // A missing bandwidth block gives the literal text "null". A limited bandwidth shows
            // the numeric limit, and otherwise the cell reads "Unlimited".
            Define<DataUploadFields, string>(builder, "BandwidthLimit", v => (v?.UploaderSettingsConfig?.BandwidthSettings == null) ? "null" :
                                                        v.UploaderSettingsConfig.BandwidthSettings.IsLimited ?
                                                                v.UploaderSettingsConfig.BandwidthSettings.Limit.ToString()
                                                                        : "Unlimited");
            // The disable flag is negated to show whether reporting is on, so a true
            // DisableIncidentsReport shows "False". A null anywhere in the chain leaves a nullable
            // bool without a value, and its ToString yields empty text.
            Define<DataUploadFields, string>(builder, "IncidentsReporting", v => (!v?.PublicConFig?.PublicConfig?.IncidentsConfiguration?.DisableIncidentsReport).ToString());

            // A missing statistics object or an average of zero or less both show "No data".
            // Positive averages are formatted as a memory size through MemorySize.ToMemoryFormat.
            Define<DataUploadFields, string>(builder, "AverageDailyUpload", v => (v?.OrgManager?.DataUploadStatistics == null) ? "No data" :
                        v.OrgManager.DataUploadStatistics.DailyAvarage > 0 ?
                                    MemorySize.ToMemoryFormat(v.OrgManager.DataUploadStatistics.DailyAvarage).ToString()
                                        : "No data");

            Define<DataUploadFields, string>(builder, "MaxDailyUpload", v => (v?.OrgManager?.DataUploadStatistics == null) ? "No data" :
                                                        v.OrgManager.DataUploadStatistics.DailyMax > 0 ?
                                                                    MemorySize.ToMemoryFormat(v.OrgManager.DataUploadStatistics.DailyMax).ToString() 
                                                                        : "No data");
            Define<DataUploadFields, string>(builder, "UploadSchedule", v => v?.UploaderSettingsConfig?.ScheduleSettings?.ScheduleId);
            // Like IncidentsReporting, this negates a disable flag, so DisableSolve true shows
            // "False". A missing Solve configuration gives empty text.
            Define<DataUploadFields, string>(builder, "DisplayInSolve", v => (!v?.SolveConfig?.DisableSolve).ToString());
        }

        #endregion Overrides
    }
}
