/*
 * Exposes the current license state as a one-row virtual table named LicenseUsage. DefineFields
 * declares the columns, each a selector over LicenseUsageModelInfo. Discover builds the single row
 * by copying values from the ILicenseUsageData service, except the GP server limit and max
 * sessions, which come from the console engine's restrictions manager. Both services are resolved
 * through ServiceDirector on first use and then reused by every later Discover call on the same
 * instance. The row itself is rebuilt on each call, so it reflects the license data at the moment
 * of discovery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class LicenseUsageVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Construction never calls ServiceDirector; the lookup happens on the first .Value access,
        /// which is the first Discover call, and the resolved instance is kept for the life of this
        /// table.
        /// </summary>
        private readonly Lazy<ILicenseUsageData> _licenseUsageData = new Lazy<ILicenseUsageData>(ServiceDirector.GetService<ILicenseUsageData>);
        /// <summary>
        /// Read only by GetGpServersLimit and GetSessionsGrade, and resolved the first time either
        /// of them runs.
        /// </summary>
        private readonly Lazy<paConsoleEngine> _consoleEngine = new Lazy<paConsoleEngine>(ServiceDirector.GetService<paConsoleEngine>);

        public LicenseUsageVirtualTable()
        {
        }

        public override string Name => "LicenseUsage";

        /// <summary>
        /// Always yields a list holding exactly one row. Each call builds a new
        /// LicenseUsageModelInfo, so values are read fresh. Only the two console-engine reads are
        /// wrapped in try/catch, so an exception from the license data service or its
        /// LicenseRestrictions.LicenseInfo chain escapes from here to the caller.
        /// </summary>
        public override IEnumerable Discover()
        {
            LicenseUsageModelInfo info = GetLicenseUsageModelInfo(_licenseUsageData.Value);

            return new List<LicenseUsageModelInfo>() { info };
        }

        /// <summary>
        /// Each Define call binds a column key to a selector on LicenseUsageModelInfo, and its type
        /// arguments fix the column's value type. Every column here is given SchemaRole.Title, and
        /// each description repeats the column key.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<LicenseUsageModelInfo, DateTime>(
                builder,
                "AAExpirationDate",
                k => k.AAExpirationDate,
                "AA Expiration Date",
                flags: SchemaRole.Title,
                description: "AAExpirationDate");

            Define<LicenseUsageModelInfo, DateTime>(
                builder,
                "ClientMetricsExpirationDate",
                k => k.ClientMetricsExpirationDate,
                "Client Metrics Expiration Date",
                flags: SchemaRole.Title,
                description: "ClientMetricsExpirationDate");

            Define<LicenseUsageModelInfo, string>(
                builder,
                "Email",
                k => k.Email,
                "Email",
                flags: SchemaRole.Title,
                description: "Email");

            // Filled from GetGpServersLimit, so this column holds -1 when the console engine could
            // not supply the limit.
            Define<LicenseUsageModelInfo, int>(
                builder,
                "GPServersLimit",
                k => k.GPServersLimit,
                "GP Servers Limit",
                flags: SchemaRole.Title,
                description: "GPServersLimit");

            // Double-typed, unlike the integer counts; the value comes from
            // LicenseInfo.ManagedServersCoefficient.
            Define<LicenseUsageModelInfo, double>(
                builder,
                "ServerCoeff",
                k => k.ServerCoeff,
                "Server Coefficient",
                flags: SchemaRole.Title,
                description: "ServerCoeff");

            // Sourced from LicenseCache.WorkStationCoeff rather than from
            // LicenseRestrictions.LicenseInfo, unlike the server coefficient above.
            Define<LicenseUsageModelInfo, double>(
                builder,
                "WorkstationCoeff",
                k => k.WorkstationCoeff,
                "Workstation Coefficient",
                flags: SchemaRole.Title,
                description: "WorkstationCoeff");

            // The value is filled from LicenseInfo.SolveTrialExpiration.
            Define<LicenseUsageModelInfo, DateTime>(
                builder,
                "VDIDaaSExpirationDate",
                k => k.VDIDaaSExpirationDate,
                "VDI/DaaS Expiration Date",
                flags: SchemaRole.Title,
                description: "VDIDaaSExpirationDate");

            Define<LicenseUsageModelInfo, string>(
                builder,
                "SalesForceObjectId",
                k => k.SalesForceObjectId,
                "SalesForce Object Id",
                flags: SchemaRole.Title,
                description: "SalesForceObjectId");

            Define<LicenseUsageModelInfo, int>(
                builder,
                "Quantity",
                k => k.Quantity,
                "Quantity",
                flags: SchemaRole.Title,
                description: "Quantity");
            
            Define<LicenseUsageModelInfo, bool>(
                builder,
                "IsAAEnabled",
                k => k.IsAAEnabled,
                "Is AA Enabled",
                flags: SchemaRole.Title,
                description: "IsAAEnabled");

            Define<LicenseUsageModelInfo, bool>(
                builder,
                "IsClientMetricsEnabled",
                k => k.IsClientMetricsEnabled,
                "Is Client Metrics Enabled",
                flags: SchemaRole.Title,
                description: "IsClientMetricsEnabled");

            Define<LicenseUsageModelInfo, bool>(
                builder,
                "IsSizingRecommendationsEnabled",
                k => k.IsSizingRecommendationsEnabled,
                "Is Sizing Recommendations Enabled",
                flags: SchemaRole.Title,
                description: "IsSizingRecommendationsEnabled");

            Define<LicenseUsageModelInfo, bool>(
                builder,
                "IsSolveEnabled",
                k => k.IsSolveEnabled,
                "Is Solve Enabled",
                flags: SchemaRole.Title,
                description: "IsSolveEnabled");

            Define<LicenseUsageModelInfo, int>(
                builder,
                "NetscalerAppliances",
                k => k.NetscalerAppliances,
                "Netscaler Appliances",
                flags: SchemaRole.Title,
                description: "NetscalerAppliances");

            Define<LicenseUsageModelInfo, string>(
                builder,
                "LicenseClass",
                k => k.LicenseClass,
                "License Class",
                flags: SchemaRole.Title,
                description: "LicenseClass");

            Define<LicenseUsageModelInfo, int>(
                builder,
                "LicenseUnits",
                k => k.LicenseUnits,
                "License Units",
                flags: SchemaRole.Title,
                description: "LicenseUnits");

            Define<LicenseUsageModelInfo, int>(
                builder,
                "NamedUserUnits",
                k => k.NamedUserUnits,
                "Named User Units",
                flags: SchemaRole.Title,
                description: "NamedUserUnits");

            // Filled from GetSessionsGrade, so this column holds -1 when the sessions grade could
            // not be read.
            Define<LicenseUsageModelInfo, int>(
                builder,
                "MaxSessions",
                k => k.MaxSessions,
                "Max Sessions",
                flags: SchemaRole.Title,
                description: "MaxSessions");

            Define<LicenseUsageModelInfo, string>(
                builder,
                "LicenseVersion",
                k => k.LicenseVersion,
                "License Version",
                flags: SchemaRole.Title,
                description: "LicenseVersion");

            Define<LicenseUsageModelInfo, DateTime>(
                builder,
                "LicenseExpirationDate",
                k => k.LicenseExpirationDate,
                "License Expiration Date",
                flags: SchemaRole.Title,
                description: "LicenseExpirationDate");

            Define<LicenseUsageModelInfo, string>(
                builder,
                "LicenseId",
                k => k.LicenseId,
                "License Id",
                flags: SchemaRole.Title,
                description: "LicenseId");
        }

        /// <summary>
        /// Copies values one by one into a new model. All values except three come from the
        /// argument's LicenseRestrictions.LicenseInfo. WorkstationCoeff comes from the argument's
        /// LicenseCache. GPServersLimit and MaxSessions ignore the argument and go through the
        /// console engine instead.
        /// </summary>
        private LicenseUsageModelInfo GetLicenseUsageModelInfo(ILicenseUsageData licenseUsageData)
        {
	        return new LicenseUsageModelInfo()
	        {
		        AAExpirationDate = licenseUsageData.LicenseRestrictions.LicenseInfo.AutomatedActionsTrialExpiration,
		        ClientMetricsExpirationDate = licenseUsageData.LicenseRestrictions.LicenseInfo.ClientMetricsTrialExpiration,
		        Email = licenseUsageData.LicenseRestrictions.LicenseInfo.UserEmail,
		        GPServersLimit = GetGpServersLimit(),
		        ServerCoeff = licenseUsageData.LicenseRestrictions.LicenseInfo.ManagedServersCoefficient,
		        WorkstationCoeff = licenseUsageData.LicenseCache.WorkStationCoeff,
		        VDIDaaSExpirationDate = licenseUsageData.LicenseRestrictions.LicenseInfo.SolveTrialExpiration,
		        SalesForceObjectId = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseSFId,
		        Quantity = licenseUsageData.LicenseRestrictions.LicenseInfo.Quantity,
		        IsAAEnabled = licenseUsageData.LicenseRestrictions.LicenseInfo.AutomatedActions,
		        IsClientMetricsEnabled = licenseUsageData.LicenseRestrictions.LicenseInfo.ClientMetricsEnabled,
		        IsSizingRecommendationsEnabled = licenseUsageData.LicenseRestrictions.LicenseInfo.IsSizingRecommendations,
		        IsSolveEnabled = licenseUsageData.LicenseRestrictions.LicenseInfo.SolveEnabled,
		        NetscalerAppliances = licenseUsageData.LicenseRestrictions.LicenseInfo.NetScalerRestrictions,
		        LicenseClass = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseClass,
		        LicenseUnits = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseUnits,
		        NamedUserUnits = licenseUsageData.LicenseRestrictions.LicenseInfo.NamedUserUnits,
		        MaxSessions = GetSessionsGrade(),
		        LicenseVersion = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseVersion,
		        LicenseExpirationDate = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseExpireAt,
		        LicenseId = licenseUsageData.LicenseRestrictions.LicenseInfo.LicenseId
	        };
        }

        /// <summary>
        /// Walks _consoleEngine.Value.RestrictionsManager.LicenseRestrictions and returns its
        /// GPServersLimit. Any exception along that path becomes -1, including a null link or a
        /// failure while resolving the console engine. For example, a configured limit of 50
        /// returns 50, while a null RestrictionsManager throws, is caught, and returns -1.
        /// </summary>
        public int GetGpServersLimit()
        {
	        try
	        {
		        return _consoleEngine.Value.RestrictionsManager.LicenseRestrictions.GPServersLimit;
	        }
	        catch (Exception e)
	        {
		        // The exception is discarded, and this -1 ends up in the row as the GPServersLimit
		        // value.
		        return -1;
	        }
        }

        /// <summary>
        /// Follows the same path and catch-all as GetGpServersLimit but reads SessionsGrade. Any
        /// exception on the way yields -1, which becomes the MaxSessions value in the row.
        /// </summary>
        public int GetSessionsGrade()
        {
	        try
	        {
		        return _consoleEngine.Value.RestrictionsManager.LicenseRestrictions.SessionsGrade;
	        }
	        catch (Exception e)
	        {
		        return -1;
	        }
        }
    }
}
