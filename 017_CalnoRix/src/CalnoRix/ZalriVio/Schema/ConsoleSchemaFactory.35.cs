/*
 * Builds table layout descriptors for named presets in a console schema and sets pixel widths on
 * their columns. Each Create*Preset method makes a TableLayoutDescriptor, adds the column names
 * returned by a per-table column helper, and then passes the descriptor to ApplyTableColumns.
 * ApplyTableColumns picks table-specific width helpers by table name and then always applies a
 * shared set of common widths. Width calls run after AddColumn, so a descriptor already holds its
 * columns when widths are applied. Two static queries report whether a table supports presets and
 * whether a preset is a default one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Methods

        /// <summary>
        /// Accepts only DefaultPresetName; any other name, for example "Foo", throws a plain
        /// System.Exception with the message "There is no such preset with the name 'Foo'". Callers
        /// must catch Exception itself, because no narrower type is thrown. "Gateways" has no case
        /// in ApplyTableColumns, so only the common widths are set.
        /// </summary>
        private static TableLayoutDescriptor CreateGatewaysPreset(string presetName)
        {
            var result = new TableLayoutDescriptor(presetName);
            var columnNames = new List<string>();
            // The empty list from the declaration is replaced on the default path. On the other
            // path the method throws, so that list is never used for columns.
            if (presetName == DefaultPresetName)
                columnNames = GetGatewayColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            // The table name passed here must match a case label in ApplyTableColumns exactly,
            // since the switch compares strings with case sensitivity.
            ApplyTableColumns("Gateways", presetName, result);
            return result;
        }

        /// <summary>
        /// Follows the same check, fill and apply steps as the gateways preset. "STAs" has no
        /// switch case, so its columns get only the common widths.
        /// </summary>
        private static TableLayoutDescriptor CreateStasPreset(string presetName)
        {
            var result = new TableLayoutDescriptor(presetName);
            var columnNames = new List<string>();
            if (presetName == DefaultPresetName)
                columnNames = GetStaColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("STAs", presetName, result);
            return result;
        }

        /// <summary>
        /// Follows the same steps for NICs, and any name other than the default preset throws. Like
        /// "STAs", "NICs" gets only the common widths.
        /// </summary>
        private static TableLayoutDescriptor CreateNicsPreset(string presetName)
        {
            var result = new TableLayoutDescriptor(presetName);
            var columnNames = new List<string>();
            if (presetName == DefaultPresetName)
                columnNames = GetNicColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("NICs", presetName, result);
            return result;
        }

        /// <summary>
        /// Checks the preset name before building the descriptor, so an unknown name throws before
        /// any TableLayoutDescriptor is created. The result is the same as in the gateways method,
        /// which creates the descriptor first.
        /// </summary>
        private static TableLayoutDescriptor CreateAvdWorkspacesPreset(string presetName)
        {
            List<string> columnNames;
            if (presetName == DefaultPresetName)
                columnNames = AvdWorkspaceColumns(); 
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            // "AvdWorkspaces" matches no case in ApplyTableColumns, so only AddCommonColumns
            // changes widths here.
            ApplyTableColumns("AvdWorkspaces", presetName, result);
            return result;
        }

        /// <summary>
        /// Uses the same validate-first order as the workspaces preset, with its columns taken from
        /// AvdHostPoolColumns.
        /// </summary>
        private static TableLayoutDescriptor CreateAvdHostPoolsPreset(string presetName)
        {
            List<string> columnNames;
            if (presetName == DefaultPresetName)
                columnNames = AvdHostPoolColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("AvdHostPools", presetName, result);
            return result;
        }

        /// <summary>
        /// Checks the name first, then adds the columns from AvdApplicationGroupColumns. The table
        /// name "AvdApplicationGroups" gets only the common widths.
        /// </summary>
        private static TableLayoutDescriptor CreateAvdApplicationGroupsPreset(string presetName)
        {
            List<string> columnNames;
            if (presetName == DefaultPresetName)
                columnNames = AvdApplicationGroupColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("AvdApplicationGroups", presetName, result);
            return result;
        }

        /// <summary>
        /// Performs no preset-name check, so any presetName, including an unknown one, gets the
        /// same GPU columns and is never rejected. The name only labels the descriptor and is
        /// passed on to ApplyTableColumns.
        /// </summary>
        private static TableLayoutDescriptor CreateGpusPreset(string presetName)
        {
            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in GetGpuColumns())
            {
                result.AddColumn(columnName);
            }

            // "GPUs" matches a switch case. Each of the five temperature columns and HostName is
            // set to 120, and then the common widths are applied.
            ApplyTableColumns("GPUs", presetName, result);
            return result;
        }

        /// <summary>
        /// Like the GPU preset, this accepts any preset name without a check. Its column list comes
        /// from GetVgpuColumns.
        /// </summary>
        private static TableLayoutDescriptor CreateVgpusPreset(string presetName)
        {
            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in GetVgpuColumns())
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("vGPUs", presetName, result);
            return result;
        }
        /// <summary>
        /// The column list comes from GetAvdApplicationColumns. Any name other than the default
        /// preset throws before the descriptor is created.
        /// </summary>
        private static TableLayoutDescriptor CreateAvdRemoteAppsPreset(string presetName)
        {
            List<string> columnNames;
            if (presetName == DefaultPresetName)
                columnNames = GetAvdApplicationColumns();
            else
                throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));

            var result = new TableLayoutDescriptor(presetName);

            foreach (var columnName in columnNames)
            {
                result.AddColumn(columnName);
            }

            ApplyTableColumns("AvdRemoteApps", presetName, result);
            return result;
        }

        #endregion // Methods
        #region override add Width Colums

        /// <summary>
        /// Dispatches on the exact table name. Only the Computers, Processes and Sessions helpers
        /// receive presetName. Names with no case, such as "Gateways" or "AvdRemoteApps", skip the
        /// switch, and AddCommonColumns still runs for every table.
        /// </summary>
        private static void ApplyTableColumns(string tableName,string presetName, TableLayoutDescriptor layoutDescriptor)
        {
            switch (tableName)
            {
                case "Computers":
                    AddComputersColumns(presetName, layoutDescriptor);
                    break;
                case "Processes":
                    AddProcessColumns(presetName, layoutDescriptor);
                    break;
                case "Sessions":
                    AddSessionColumns(presetName, layoutDescriptor);
                    break;
                case "Accounts":
                    AddAccountColumns(layoutDescriptor);
                    break;
                case "Citrix Licenses":
                    AddCitrixLicenseColumns(layoutDescriptor); 
                    break;
                case "Hosts":
                    AddHostColumns(layoutDescriptor); 
                    break;
                case "FsLogixDisks":
                    AddFsLogixDiskColumns(layoutDescriptor);
                    break;
                case "Events":
                    AddEventLogColumns(layoutDescriptor);
                    break;
                case "GPUs":
                        AddGpuColumns(layoutDescriptor);
                    break;
                case "vGPUs":
                        AddVgpuColumns(layoutDescriptor);
                    break;  
            }
            // Runs after the table-specific widths. A column set in both steps, such as "sName"
            // for the default Computers preset, gets WideColumnWidth as its second width, so which
            // width ends up on the column depends on how SetColumnWidth treats a repeated name.
            AddCommonColumns(layoutDescriptor);

        }

        /// <summary>
        /// Sets fixed pixel widths for three host metrics: 55 for cores, 70 for memory and 65 for
        /// VM count.
        /// </summary>
        private static void AddHostColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("CPUTotalCores", 55);
            layoutDescriptor.SetColumnWidth("PhysicalMem", 70);
            layoutDescriptor.SetColumnWidth("VMCount", 65);
          
        }

        /// <summary>
        /// The mount start and end columns use MediumColumnWidth, the path uses WideColumnWidth,
        /// and the mount time uses a fixed 120.
        /// </summary>
        private static void AddFsLogixDiskColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("FsLogixDiskMountStart", MediumColumnWidth);
            layoutDescriptor.SetColumnWidth("FsLogixDiskMountEnd", MediumColumnWidth);
            layoutDescriptor.SetColumnWidth("FsLogixDiskPath", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("FsLogixDiskMountTime", 120);
        }

        /// <summary>
        /// Sets all five temperature columns and HostName to 120.
        /// </summary>
        private static void AddGpuColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("GpuCurrentTemperatureC", 120);
            layoutDescriptor.SetColumnWidth("GpuMaximumOperatingTemperatureC", 120);
            layoutDescriptor.SetColumnWidth("GpuShutdownTemperatureC", 120);
            layoutDescriptor.SetColumnWidth("GpuSlowdownTemperatureC", 120);
            layoutDescriptor.SetColumnWidth("GpuTargetTemperatureC", 120);
            layoutDescriptor.SetColumnWidth("HostName", 120);
        }

        /// <summary>
        /// HostName gets MediumColumnWidth here, while the GPU table sets it to 120. Each table's
        /// helper sets its own width for this column.
        /// </summary>
        private static void AddVgpuColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("VgpuName", MediumColumnWidth);
            layoutDescriptor.SetColumnWidth("VgpuGpuId", 120);
            layoutDescriptor.SetColumnWidth("VgpuGpuIndex", 90);       
            layoutDescriptor.SetColumnWidth("VgpuSchedulerPolicy", MediumColumnWidth);
            layoutDescriptor.SetColumnWidth("HostName", MediumColumnWidth);

        }

        /// <summary>
        /// Widens only the applications-in-use column for the Accounts table.
        /// </summary>
        private static void AddAccountColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("xdApplicationsInUse", WideColumnWidth);
        }

        /// <summary>
        /// Receives presetName but does not read it, so every Processes preset gets the same two
        /// wide URL columns.
        /// </summary>
        private static void AddProcessColumns(string presetName, TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("BrowserURL", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("BrowserURLDomain", WideColumnWidth);
        }

        /// <summary>
        /// Used only for the default Computers preset. "sName" is set here to NameColumnWidth and
        /// is set again in AddCommonColumns.
        /// </summary>
        private static void AddDefaultComputerColumns(TableLayoutDescriptor layoutDescriptor) {
            layoutDescriptor.SetColumnWidth("sName", NameColumnWidth);
            layoutDescriptor.SetColumnWidth("sOSCaption", MediumColumnWidth);
            layoutDescriptor.SetColumnWidth("sOSVersion", OsVersionWidth);
            layoutDescriptor.SetColumnWidth("iTotalRAM", TotalRamWidth);
            layoutDescriptor.SetColumnWidth("NetTotalData", NetworkDataWidth);
        }

        /// <summary>
        /// The Presets_XD_Sessions preset gets its own set of columns. Every other sessions preset,
        /// including the default one, gets wide active-window and URL columns instead.
        /// </summary>
        private static void AddSessionColumns(string presetName, TableLayoutDescriptor layoutDescriptor)
        {
            if (presetName == Presets_XD_Sessions)
            {
                AddXdSessionColumns(layoutDescriptor);
            }
            else
            {
                layoutDescriptor.SetColumnWidth("ActiveWindowTitle", WideColumnWidth);
                layoutDescriptor.SetColumnWidth("ActiveURL", WideColumnWidth);
            }
        }
        /// <summary>
        /// Sets the applications and delivery-group columns to WideColumnWidth and the session type
        /// to a fixed 130.
        /// </summary>
        private static void AddXdSessionColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("xdApplicationsInUse", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("xdDeliveryGroup", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("xdSessionType", 130);

        }

        /// <summary>
        /// Uses two independent checks. "CVAD Brokers" gets the broker service columns, the default
        /// preset gets the default computer columns, and any other Computers preset gets no
        /// computer-specific widths before the common ones.
        /// </summary>
        private static void AddComputersColumns(string presetName, TableLayoutDescriptor layoutDescriptor)
        {
            if (presetName == "CVAD Brokers")
            {
                AddCvadBrokerColumns(layoutDescriptor);
            }
            if (presetName == DefaultPresetName)
            {
                AddDefaultComputerColumns(layoutDescriptor);
            }
        }
        /// <summary>
        /// The product columns get the largest fixed widths in this helper, 350 and 320. The date
        /// and days-until-expiration columns use WideColumnWidth.
        /// </summary>
        private static void AddCitrixLicenseColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("ctxProduct", 350);
            layoutDescriptor.SetColumnWidth("ctxLocalizedProductName", 320);

            layoutDescriptor.SetColumnWidth("ctxLicenseEdition", 120);
            layoutDescriptor.SetColumnWidth("ctxLicenseModel", 140);
            layoutDescriptor.SetColumnWidth("ctxLicenseExpirationDate", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("ctxLicenseSADate", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("ctxDaysUntilCertificateExpiration", WideColumnWidth);
        }

        /// <summary>
        /// Widths range from 35 for EntryType to 500 for Message. Source uses WideColumnWidth, and
        /// every other column gets a fixed value.
        /// </summary>
        private static void AddEventLogColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("Source", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("EventID", 170);
            layoutDescriptor.SetColumnWidth("EntryType", 35);
            layoutDescriptor.SetColumnWidth("UserName", 170);
            layoutDescriptor.SetColumnWidth("TimeWritten", 270);
            layoutDescriptor.SetColumnWidth("Message", 500);
            layoutDescriptor.SetColumnWidth("MachineName", 170);
            layoutDescriptor.SetColumnWidth("Log", 170);
        }

        /// <summary>
        /// Gives each of the thirteen broker service, database-state and availability columns the
        /// same ServiceStatusWidth.
        /// </summary>
        private static void AddCvadBrokerColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("xdBrokerServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdCentralConfigurationServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdADIdentityServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdDelegatedAdminServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdHostingUnitServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdConfigurationLoggingServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdMachineCreationServicesServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdMonitorServiceStatus", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdSiteDatabaseState", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdMonitorDatabseState", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdConfigurationLoggingDatabaseState", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdHypervisorConnectionsAvailable", ServiceStatusWidth);
            layoutDescriptor.SetColumnWidth("xdLicenseServerAvailability", ServiceStatusWidth);
        }

        /// <summary>
        /// Applied last for every table, so these widths are set after any table-specific width for
        /// the same column. Several names, "Name" and "sName", are set more than once with the same
        /// WideColumnWidth.
        /// </summary>
        private static void AddCommonColumns(TableLayoutDescriptor layoutDescriptor)
        {
            layoutDescriptor.SetColumnWidth("Name", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("Name", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("sName", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("sUserAccount", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("sName", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("Name", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("Account", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("DatastoreName", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("vDiskFileName", WideColumnWidth);
            layoutDescriptor.SetColumnWidth("DiskName", WideColumnWidth);
        }

        #endregion

        /// <summary>
        /// Returns true exactly when GetDefaultPresets returns a non-null result for this table and
        /// preset pair.
        /// </summary>
        public static bool IsDefaultPreset(string tableName, string presetName)
        {
            return GetDefaultPresets(tableName, presetName) != null;
        }


        /// <summary>
        /// Any exception raised while checking membership is swallowed, and the method returns
        /// false, so callers get false instead of an exception.
        /// </summary>
        public static bool IsTablePresetSupported(string tableName)
        {
            try
            {
                return PresetsSupported.Contains(tableName);
            }
            catch
            {
            }

            return false;
        }
    }
}
