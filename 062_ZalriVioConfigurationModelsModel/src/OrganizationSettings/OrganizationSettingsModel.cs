/*
 * Holds organization-wide settings and changes them in a copy-on-change way: most properties have
 * private setters or none, and each With method builds a full copy through the private With
 * helper, sets one value, and returns the copy. The original instance is left as it was. Only
 * UserApprovedCommonIncidentsConfig and DisableIncidentsReport can be changed in place. The
 * get-only properties can be set only through the constructor.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.Common.Enums;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.OrganizationSettings
{
	public class OrganizationSettingsModel : ICoreKeyedModel
	{

		/// <summary>
		/// Every argument is stored as given with no checks, so null nested settings or null
		/// timeouts pass through unchanged. gcServerMode is optional and becomes null when a caller
		/// omits it.
		/// </summary>
		public OrganizationSettingsModel(bool newScriptActionsAreAutomatedByDefault, SecuritySettingsModel securitySettings, long sharedCredentialsLastUpdateTimestamp,
                                        bool? userApprovedCommonIncidentsConfig,
										bool disableIncidentsReport,
                                        AzureCollectingRulesMode azureCollectingRulesMode,
                                        TimeSpan? getPendingUpdatesTimeout, TimeSpan? delayOnFirstExtensionConnectionAttempt,
                                        ConnectionFailureCorrelationSettingsModel connectionFailureSecurityCorrelationSettings,
                                        bool? reportOnlyFullStats, int? statsFullSnapshotIntervalMinutes, bool logAppInstanceUpdates, TimeSpan? citrixAppInstanceEndDateStabilityThreshold,
                                        bool? gcServerMode = null)
		{
			this.NewScriptActionsAreAutomatedByDefault = newScriptActionsAreAutomatedByDefault;
			this.SecuritySettings = securitySettings;
			this.SharedCredentialsLastUpdateTimestamp = sharedCredentialsLastUpdateTimestamp;
			this.UserApprovedCommonIncidentsConfig = userApprovedCommonIncidentsConfig;
			this.DisableIncidentsReport = disableIncidentsReport;
			this.AzureCollectingRulesMode = azureCollectingRulesMode;
            this.GetPendingUpdatesTimeout = getPendingUpdatesTimeout;
            this.DelayOnFirstExtensionConnectionAttempt = delayOnFirstExtensionConnectionAttempt;
            this.ConnectionFailureSecurityCorrelationSettings = connectionFailureSecurityCorrelationSettings;
            this.ReportOnlyFullStats = reportOnlyFullStats;
            this.StatsFullSnapshotIntervalMinutes = statsFullSnapshotIntervalMinutes;
            this.LogAppInstanceUpdates = logAppInstanceUpdates;
            this.CitrixAppInstanceEndDateStabilityThreshold = citrixAppInstanceEndDateStabilityThreshold;
            this.GcServerMode = gcServerMode;
        }

        /// <summary>
        /// Static, so it belongs to the type rather than to any instance and is not part of the
        /// state that With copies.
        /// </summary>
        public static int ConfigurationVersion { get; } = 19;

		/// <summary>
		/// Unlike most members, this property and DisableIncidentsReport have public setters, so
		/// they can be changed on an existing instance as well as through their With methods.
		/// </summary>
		public bool? UserApprovedCommonIncidentsConfig { get; set; }

        public bool DisableIncidentsReport { get; set; }

        public AzureCollectingRulesMode AzureCollectingRulesMode { get; private set; }

        private bool _newScriptActionsAreAutomatedByDefault;

        public bool NewScriptActionsAreAutomatedByDefault
        {
            get => _newScriptActionsAreAutomatedByDefault;
            private set => _newScriptActionsAreAutomatedByDefault = value;
        }

        private SecuritySettingsModel _securitySettings;

        public SecuritySettingsModel SecuritySettings
        {
            get => _securitySettings;
            private set => _securitySettings = value;
        }

        private long _sharedCredentialsLastUpdateTimestamp;
        public long SharedCredentialsLastUpdateTimestamp
        {
            get => _sharedCredentialsLastUpdateTimestamp;
            private set => _sharedCredentialsLastUpdateTimestamp = value;
        }

        /// <summary>
        /// This and the other get-only properties can be set only through the constructor. No With
        /// method changes them; With only carries them over unchanged.
        /// </summary>
        public TimeSpan? GetPendingUpdatesTimeout { get; }

        public TimeSpan? DelayOnFirstExtensionConnectionAttempt { get; }

        public ConnectionFailureCorrelationSettingsModel ConnectionFailureSecurityCorrelationSettings { get; }

        public bool? ReportOnlyFullStats { get; private set; }

        public int? StatsFullSnapshotIntervalMinutes { get; private set; }

        public bool LogAppInstanceUpdates { get; }

        public TimeSpan? CitrixAppInstanceEndDateStabilityThreshold { get; private set; }

        public bool? GcServerMode { get; private set; }

        /// <summary>
        /// Each With method returns a new instance and leaves this one unchanged. For example,
        /// WithGcServerMode(true) on an instance whose GcServerMode is null yields a copy with
        /// true, while the original stays null.
        /// </summary>
        public OrganizationSettingsModel WithNewScriptActionsAreAutomatedByDefault(bool value)
            => With(c => c.NewScriptActionsAreAutomatedByDefault = value);

        public OrganizationSettingsModel WithNewSecuritySettings(SecuritySettingsModel securitySettingsModel)
            => With(c => c.SecuritySettings = securitySettingsModel);

        public OrganizationSettingsModel WithSharedCredentialsLastUpdateTimestamp(long sharedCredentialsLastUpdateTimestamp)
            => With(c => c.SharedCredentialsLastUpdateTimestamp = sharedCredentialsLastUpdateTimestamp);

		public OrganizationSettingsModel WithUserApprovedCommonIncidentsConfig(bool? value)
		                => With(c => c.UserApprovedCommonIncidentsConfig = value);

		public OrganizationSettingsModel WithDisableIncidentsReport(bool value)
			=> With(c => c.DisableIncidentsReport = value);

		public OrganizationSettingsModel WithNewAzureCollectingRulesMode(AzureCollectingRulesMode mode)
			=> With(c => c.AzureCollectingRulesMode = mode);

		public OrganizationSettingsModel WithGcServerMode(bool? value)
			=> With(c => c.GcServerMode = value);

		/// <summary>
		/// Builds a full copy from the current values and then runs mutate on the copy. The lambdas
		/// can assign the private setters because they are declared inside this class.
		/// Reference-typed members such as SecuritySettings are passed as the same object, so the
		/// original and the copy share it.
		/// </summary>
		private OrganizationSettingsModel With(Action<OrganizationSettingsModel> mutate)
		{
			// Arguments must follow the constructor's parameter order. GcServerMode has to be
			// passed explicitly, because otherwise the optional parameter would silently reset it
			// to null in every copy.
			var updated = new OrganizationSettingsModel(this.NewScriptActionsAreAutomatedByDefault, this.SecuritySettings, this.SharedCredentialsLastUpdateTimestamp,
                        this.UserApprovedCommonIncidentsConfig,
                        this.DisableIncidentsReport,
                        this.AzureCollectingRulesMode,
                        this.GetPendingUpdatesTimeout, this.DelayOnFirstExtensionConnectionAttempt, this.ConnectionFailureSecurityCorrelationSettings,
                        this.ReportOnlyFullStats, this.StatsFullSnapshotIntervalMinutes, this.LogAppInstanceUpdates,
                        this.CitrixAppInstanceEndDateStabilityThreshold,
						this.GcServerMode
                        );
            mutate(updated);
            return updated;
        }

        /// <summary>
        /// The key does not depend on any setting, so every instance returns the same key.
        /// </summary>
        public string GetKey()
        {
            return String.Empty;
        }
    }
}
