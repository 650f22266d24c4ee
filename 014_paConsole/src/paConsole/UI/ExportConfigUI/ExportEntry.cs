/*
 * Wraps one automatic export configuration as a row of display strings and notifies bound views
 * when they are refreshed. The config constructor gives the configuration a usable key, builds
 * Data from it and derives every display property. ApplyChanges repeats that derivation from the
 * current Data and raises PropertyChanged for each property in turn. Setters alone raise no
 * notification, so a caller that edits Data, directly or through ToExportAutomaticConfig, must
 * call ApplyChanges for a view to update.
 */
using log4net;
using paConsole.UI.ExportConfigUI.Mapper;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents.Schema;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace paConsole.UI.ExportConfigUI
{
    public class ExportEntry : INotifyPropertyChanged
    {
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string type;

        private string days;

        private string start;
        private string end;
        private string interval;
        private string path;
        private string deleteOld;
        private bool includeAssociations;

        /// <summary>
        /// The configuration the display strings are derived from; set by the config constructor
        /// and handed back as-is by ToExportAutomaticConfig.
        /// </summary>
        private ExportAutomaticConfig data;
        /// <summary>
        /// Created only by the config constructor; holds the ExportEntityType values with their
        /// descriptions, used to look up the entity type's display text.
        /// </summary>
        private EnumMapper<ExportEntityType> _templateTypeMapper;
        public event PropertyChangedEventHandler PropertyChanged;
        public ExportEntry()
        {
        }

        /// <summary>
        /// A null config leaves Data and every display property unset; only the mapper is created.
        /// </summary>
        public ExportEntry(ExportAutomaticConfig config)
        {

            _templateTypeMapper = new EnumMapper<ExportEntityType>();

            if (config == null)
            {
                return;
            }

            // An empty key or the all-zero Guid string is replaced on the passed-in config itself,
            // before Data is built, so the caller's object also gets the new key.
            if (string.IsNullOrEmpty(config.Key) ||
                config.Key.Equals(System.Guid.Empty.ToString()))
            {
                config.Key = Guid.NewGuid().ToString();
            }

            // The display values below are read from config, while ApplyChanges later reads the
            // same fields from Data.
            Data = new ExportAutomaticConfig(config, config.EntityTypeEnum);
            var exportType = AutoExportManager.EntityTypeToExportType(Data.EntityTypeEnum);
            // Translates the entity type to its export type and takes the matching mapper entry's
            // description; with no matching entry, FirstOrDefault yields null and so does
            // EntityType.
            EntityType = _templateTypeMapper.FirstOrDefault(x => x.EnumValue == exportType)?.Description;
            Days = DaysOfWeenSelectionToString(config.Days);
            StartTime = config.StartTime.ToShortTimeString();
            EndTime = config.EndTime.ToShortTimeString();
            // Interval and its unit joined by one space, e.g. an interval of 30 becomes "30 "
            // followed by the unit's enum name.
            ExportInterval = $"{config.Interval.ToString()} {config.IntervalType.ToString()}";
            ExportPath = config.ExportPath;
            // Same format for the retention period; "N/A" when deleting older exports is switched
            // off.
            DeleteInterval = config.IsDeleteOlderThan? $"{config.OldExportsPeriod.ToString()} {config.PeriodType.ToString()}" : "N/A";
            IncludeAssociations = config.IncludeAssociations;
        }

        /// <summary>
        /// Plain backing-field properties: setting them raises no PropertyChanged.
        /// </summary>
        public string EntityType { get => type; set => type = value; }

        public string Days { get => days; set => days = value; }

        public string StartTime { get => start; set => start = value; }

        public string EndTime { get => end; set => end = value; }

        public string ExportInterval { get => interval; set => interval = value; }

        public string ExportPath { get => path; set => path = value; }

        public string DeleteInterval { get => deleteOld; set => deleteOld = value; }
        public bool IncludeAssociations 
        { 
            get => includeAssociations; 
            set => includeAssociations = value; 
        }

        public ExportAutomaticConfig Data { get => data; set => data = value; }

        /// <summary>
        /// Returns the ExportEntityType member name, not the mapper's description, e.g. Machine
        /// gives "Computers" and Account gives "Users"; any type not listed gives an empty string.
        /// </summary>
        public string EntityTypeToString(CalnoRix.ZalriVio.eEntityType type)
        {
            switch (type)
            {
                case CalnoRix.ZalriVio.eEntityType.Hosts:
                    return ExportEntityType.Hosts.ToString();
                case CalnoRix.ZalriVio.eEntityType.Folder:
                    return ExportEntityType.Folders.ToString();
                case CalnoRix.ZalriVio.eEntityType.Machine:
                    return ExportEntityType.Computers.ToString();
                case CalnoRix.ZalriVio.eEntityType.Session:
                    return ExportEntityType.Sessions.ToString();
                case CalnoRix.ZalriVio.eEntityType.Process:
                    return ExportEntityType.Processes.ToString();
                case CalnoRix.ZalriVio.eEntityType.Account:
                    return ExportEntityType.Users.ToString();
                case CalnoRix.ZalriVio.eEntityType.ProcessGroup:
                    return ExportEntityType.Executables.ToString();
                case CalnoRix.ZalriVio.eEntityType.Datastore:
                    return ExportEntityType.Datastores.ToString();
                case CalnoRix.ZalriVio.eEntityType.DSHA:
                    return ExportEntityType.DSHAs.ToString();
                case CalnoRix.ZalriVio.eEntityType.VDisk:
                    return ExportEntityType.vDisks.ToString();
                case CalnoRix.ZalriVio.eEntityType.LogicalDisk:
                    return ExportEntityType.LogicalDisks.ToString();
                case CalnoRix.ZalriVio.eEntityType.NetScaler:
                    return ExportEntityType.NetScalers.ToString();
                case CalnoRix.ZalriVio.eEntityType.LoadBalancer:
                    return ExportEntityType.LoadBalancers.ToString();
                case CalnoRix.ZalriVio.eEntityType.LBServiceGroup:
                    return ExportEntityType.LBServiceGroups.ToString();
                case CalnoRix.ZalriVio.eEntityType.LBService:
                    return ExportEntityType.LBServices.ToString();
                case CalnoRix.ZalriVio.eEntityType.HDXSession:
                    return ExportEntityType.HDXSessions.ToString();
                case CalnoRix.ZalriVio.eEntityType.Gateway:
                    return ExportEntityType.Gateways.ToString();
                case CalnoRix.ZalriVio.eEntityType.STA:
                    return ExportEntityType.STAs.ToString();
                case CalnoRix.ZalriVio.eEntityType.NIC:
                    return ExportEntityType.NICs.ToString();
                case CalnoRix.ZalriVio.eEntityType.FsLogixDisk:
                    return ExportEntityType.FsLogixDisks.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Abbreviates each selected day to its first three letters and joins them with " , ":
        /// Monday and Friday build "Mon , Fri , ", which the trim turns into "Mon , Fri". No
        /// selected days give an empty string.
        /// </summary>
        private string DaysOfWeenSelectionToString(DayOfWeekSelection dayOfWeekSelection)
        {
            StringBuilder sb = new StringBuilder();
            var days = DayOfTheWeekResolver.FromFlagsToDaysOfWeek(dayOfWeekSelection);

            foreach (var day in days)
            {
                sb.Append(day.ToString().Substring(0, 3) + " , ");
            }

            return sb.ToString().TrimEnd(new char[] { ' ', ',' });
        }

        /// <summary>
        /// Returns the Data reference itself, so edits through it change this entry's
        /// configuration; the display strings follow only after ApplyChanges.
        /// </summary>
        public ExportAutomaticConfig ToExportAutomaticConfig()
        {
            return Data;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Does nothing while Data is null. Each property is set before its event is raised, so a
        /// listener reading it sees the new value; the event names are string literals and must
        /// match the property names.
        /// </summary>
        public void ApplyChanges()
        {
            if(this.Data != null) 
            {
                var exportType = AutoExportManager.EntityTypeToExportType(this.Data.EntityTypeEnum);
                EntityType = _templateTypeMapper.FirstOrDefault(x => x.EnumValue == exportType)?.Description;
                NotifyPropertyChanged("EntityType");
                Days = DaysOfWeenSelectionToString(Data.Days);
                NotifyPropertyChanged("Days");
                StartTime = Data.StartTime.ToShortTimeString();
                NotifyPropertyChanged("StartTime");
                EndTime = Data.EndTime.ToShortTimeString();
                NotifyPropertyChanged("EndTime");
                ExportInterval = $"{Data.Interval.ToString()} {Data.IntervalType.ToString()}";
                NotifyPropertyChanged("ExportInterval");
                ExportPath = Data.ExportPath;
                NotifyPropertyChanged("ExportPath");
                DeleteInterval = Data.IsDeleteOlderThan ? $"{Data.OldExportsPeriod.ToString()} {Data.PeriodType.ToString()}" : "N/A";
                NotifyPropertyChanged("DeleteInterval");
                IncludeAssociations = Data.IncludeAssociations;

                NotifyPropertyChanged("IncludeAssociations");
            }
        }
    }
}
