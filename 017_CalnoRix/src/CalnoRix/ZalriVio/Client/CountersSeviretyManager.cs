/*
 * Keeps the client's severity-notification settings in a lazily created singleton, which reads
 * them from an XML file on first use and indexes the per-record entries by record code.
 * ApplySettings swaps in new settings and rebuilds that index. When monitoring is switched off, it
 * also empties the table of records tracked as stressed. Alongside these are the serializable
 * settings types, a default per-record settings collection, a per-record stress timer, and
 * ElapsedTime, which measures time since a skew-corrected start and formats it as days and hours.
 */
using System;
using System.Collections.Generic;
using libSecureStream;
using System.Text;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using System.Xml.Serialization;
using CalnoRix.Configuration;
using libCalnoRixCommonLIB;

namespace CalnoRix.ZalriVio.Client
{
	/// <summary>
	/// The constructor is private, so the only way to get an instance is through Instance.
	/// </summary>
	public class CountersSeviretyManager
	{
        private static CountersSeviretyManager _instance;
        private SeverityNotificationsSettings _settings;
        /// <summary>
        /// Settings for monitored records, keyed by RecordCode; CacheSeveritySettings rebuilds it
        /// from Settings while holding a lock on the dictionary itself.
        /// </summary>
        private Dictionary<long, RecordSeverityNotificationSettings> _cachedSettings = new Dictionary<long, RecordSeverityNotificationSettings>();
        /// <summary>
        /// Records tracked as stressed, keyed by the record's ObjectId; the code here only ever
        /// clears it, under a lock on the dictionary itself.
        /// </summary>
        private Dictionary<int, StressRecordInfo> _stressedRecords = new Dictionary<int, StressRecordInfo>();
        
        private CountersSeviretyManager()
        {
            // The cache is built from Settings, so the settings must be loaded first.
            LoadSeverityNotificationsSettings();
            CacheSeveritySettings();
        }

        private static object _locker = new object();

        /// <summary>
        /// Evaluated once at type initialization; the constructor reads it on the first Instance
        /// access, so a change to this path only takes effect if made before then.
        /// </summary>
        public static string SaveFilePath = ZalriVio.Utils.PersistentFolder + @"\SeverityNotificationsSettings.xml";

        public static CountersSeviretyManager Instance
        {
            get
            {
                // The lock ensures only one instance is built when several threads ask at once;
                // the file read in the constructor runs inside it, so concurrent first callers
                // wait for it.
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        _instance = new CountersSeviretyManager();

                    }
                    return _instance;
                }
            }
        }

        public SeverityNotificationsSettings Settings
        {
            get => _settings;
            private set => _settings = value;
        }

        private void LoadSeverityNotificationsSettings()
        {
            // Read returns null when the file is missing or unreadable, so Settings may be null
            // afterwards; the members below check for that.
            Settings = SeverityNotificationsSettings.Read(SaveFilePath);
        }

        private void CacheSeveritySettings()
        {
            lock (_cachedSettings)
            {
                // Cleared first so that entries absent from the new settings do not linger.
                _cachedSettings.Clear();
                // With no settings or no record list, the cache stays empty and the method returns
                // here, before reaching the stressed-record step below.
                if (Settings == null || Settings.RecordToMonitor == null)
                {
                    return;
                }

                foreach (var record in Settings.RecordToMonitor)
                {
                    // Indexer assignment rather than Add, so a duplicate RecordCode does not throw
                    // and the later entry wins.
                    _cachedSettings[record.RecordCode] = record;
                }
            }

            // Stressed records are discarded only when monitoring is off; while it is on, existing
            // entries survive a settings change.
            if (IsEnabled() ==false)
            {
                lock (_stressedRecords)
                {
                    _stressedRecords.Clear();
                }
            }
        }

        public void ApplySettings(SeverityNotificationsSettings settings)
        {
            // The new settings are held in memory only; nothing here writes them to SaveFilePath.
            // A null argument leaves the cache empty.
            Settings = settings;
            CacheSeveritySettings();
        }

        private bool IsEnabled()
        {
            if (Settings == null)
            {
                return false;
            }
            // Any value other than Never counts as enabled.
            return (Settings.EnableMonitoring != DisplayTrayAlerts.Never);
        }
    }

    public class StressRecordsEventsArgs : EventArgs
    {
        public List<StressRecordInfo> StressedRecords { get; set; }
    }

    /// <summary>
    /// Times how long a record has been stressed: the clock starts when the object is built, and
    /// the allowed duration is passed in.
    /// </summary>
    public class StressRecordInfo
    {
        public StressRecordInfo(paRecord record, TimeSpan timeInStress)
        {
            Record = record;
            RecordId = record.ObjectId;
            // Local time, matching the DateTime.Now comparison in IsInStress.
            StressStartTime = DateTime.Now;
            MaxTimeInStress = timeInStress;
        }

        public paRecord Record { get; set; }
        public int RecordId { get; set; }
        public DateTime StressStartTime { get; set; }
        public TimeSpan MaxTimeInStress { get; set; }

        internal bool NotificationHandled { get; set; }

        public bool IsInStress()
        {
            // The comparison is strict: built at 10:00:00 with a five-minute limit, this is false
            // at exactly 10:05:00 and true just after.
            if (DateTime.Now > StressStartTime.Add(MaxTimeInStress))
            {
                return true;
            }
            return false;
        }


    }


    public class SeverityNotificationsSettings
    {
        [XmlArray("RecordsToMonitor"), XmlArrayItem("Record")]
        public List<RecordSeverityNotificationSettings> RecordToMonitor { get; set; }

        [XmlAttribute]
        public bool EnableApplicationHide { get; set; }

        [XmlAttribute]
        public DisplayTrayAlerts EnableMonitoring { get; set; }

        /// <summary>
        /// Returns null instead of throwing when the file is missing, when reading or deserializing
        /// fails, or when the root is another type, so callers must handle null.
        /// </summary>
        public static SeverityNotificationsSettings Read(string path)
        {
            SeverityNotificationsSettings settings = null;

            try
            {
                if (System.IO.File.Exists(path))
                {
                    // The file is opened through SecureStream's reader, and the XmlSerializer
                    // reads from that reader.
                    using (System.IO.StreamReader reader = SecureStream.GetStreamReader(path))
                    {
                        System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(SeverityNotificationsSettings));
                        settings = deserializer.Deserialize(reader) as SeverityNotificationsSettings;
                    }
                }
            }
            catch (Exception)
            {
            }

            return settings;
        }


    }

    public class RecordSeverityNotificationSettings : IKeyedItem
    {
        public string Name { get; set; }
        public long RecordCode { get; set; }
        public int NotificationStressLevel { get; set; }

        /// <summary>
        /// Copies the three properties into a new object, so editing the clone leaves the original
        /// untouched.
        /// </summary>
        public RecordSeverityNotificationSettings Clone()
        {
            return new RecordSeverityNotificationSettings()
            {
                Name = this.Name,
                NotificationStressLevel = this.NotificationStressLevel,
                RecordCode = this.RecordCode
            };
        }

        #region IKeyedItem Members

        public string GetKey()
        {
            // The RecordCode as a decimal string, so 12 becomes "12"; this is the key exposed
            // through IKeyedItem.
            return RecordCode.ToString();
        }

        #endregion
    }

    public class RecordSeverityNotificationSettingsCollection : KeyedConfigurationCollection<RecordSeverityNotificationSettings>
    {
        public RecordSeverityNotificationSettingsCollection()
            : base()
        {
        }

        /// <summary>
        /// A fresh collection is built on every read, so callers may modify the result without
        /// affecting later reads.
        /// </summary>
        public static RecordSeverityNotificationSettingsCollection Default
        {
            get
            {
                RecordSeverityNotificationSettingsCollection settings = new RecordSeverityNotificationSettingsCollection();
                // This is the only entry with a stress level of 4; the other ten below use -1.
                RecordSeverityNotificationSettings records = new RecordSeverityNotificationSettings()
                {
                    Name = "Computers",
                    RecordCode = (long)eEntityType.Machine,
                    NotificationStressLevel = 4
                };

                RecordSeverityNotificationSettings sessions = new RecordSeverityNotificationSettings()
                {
                    Name = "Sessions",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Session,
                };
                RecordSeverityNotificationSettings processes = new RecordSeverityNotificationSettings()
                {
                    Name = "Processes",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Process,
                };
                RecordSeverityNotificationSettings accounts = new RecordSeverityNotificationSettings()
                {
                    Name = "Accounts",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Account,
                };
                RecordSeverityNotificationSettings processGroups = new RecordSeverityNotificationSettings()
                {
                    Name = "ProcessGroups",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.ProcessGroup,
                };
                RecordSeverityNotificationSettings folders = new RecordSeverityNotificationSettings()
                {
                    Name = "Folders",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Folder,
                };
                RecordSeverityNotificationSettings hosts = new RecordSeverityNotificationSettings()
                {
                    Name = "Hosts",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Hosts,
                };
                RecordSeverityNotificationSettings datastores = new RecordSeverityNotificationSettings()
                {
                    Name = "Datastores",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.Datastore,
                };
                RecordSeverityNotificationSettings datastoresOnHosts = new RecordSeverityNotificationSettings()
                {
                    Name = "Datastores on Hosts",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.DSHA,
                };
                RecordSeverityNotificationSettings vdisks = new RecordSeverityNotificationSettings()
                {
                    Name = "vDisks",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.VDisk,
                };
                RecordSeverityNotificationSettings logicalDisks = new RecordSeverityNotificationSettings()
                {
                    Name = "LogicalDisks",
                    NotificationStressLevel = -1,
                    RecordCode = (long)eEntityType.LogicalDisk,
                };

                // Eleven entries are added in this order, one per entity type.
                settings.Add(records);
                settings.Add(sessions);
                settings.Add(processes);
                settings.Add(accounts);
                settings.Add(processGroups);
                settings.Add(folders);
                settings.Add(hosts);
                settings.Add(datastores);
                settings.Add(datastoresOnHosts);
                settings.Add(vdisks);
                settings.Add(logicalDisks);
                return settings;
            }
        }
    }

    /// <summary>
    /// Only StartTime is a protobuf member; Owner is marked for DataContract serialization alone,
    /// so a protobuf round trip carries just the start time.
    /// </summary>
    [System.Runtime.Serialization.DataContract, ProtoBuf.ProtoContract]
    public class ElapsedTime : IComparable
    {

        public ElapsedTime(DateTime start, paRecord owner)
        {
            Owner = owner;

            // A null owner leaves the start unchanged; otherwise a skew of 3 moves a 10:00:00
            // start to 10:00:03.
            if (owner != null)
            {
                start = start.AddSeconds((double)owner.InformationSourceTimeSkew);//ignore the time skew
            }

            StartTime = start;
        }

        /// <summary>
        /// Gets when the elapsed time started, seconds resolution
        /// </summary>  
        [ProtoBuf.ProtoMember(1), System.Runtime.Serialization.DataMember]
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// who set the ElapsedTime
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public paRecord Owner { get; private set; }

        public TimeSpan Elapsed
        {
            get
            {
                DateTime start = this.StartTime;
                // A MinValue start means no start was set, and TimeSpan.MinValue is returned as a
                // marker; GetElapsedTimeString turns that into an empty string.
                if (start == DateTime.MinValue)
                {
                    return TimeSpan.MinValue;
                }
                // A start later than now gives a negative span.
                return DateTime.Now.Subtract(start);
            }
        }

        public override string ToString()
        {
            return ElapsedTime.GetElapsedTimeString(this.Elapsed);
        }
        /// <summary>
        /// Examples: 1 day, 2 hours and 5 minutes gives "1 day, 2:05 hours"; 3 days uses the plural
        /// "days"; 45 minutes gives "0:45 hours". Minutes are padded to two digits, hours are not.
        /// </summary>
        public static string GetElapsedTimeString(TimeSpan elapsed)
        {


            TimeSpan elapsedTime = elapsed;
            StringBuilder sb = new StringBuilder();
            double day = elapsedTime.TotalDays;
            // Only whole days are counted here; the remainder is shown through Hours and Minutes,
            // which already exclude days.
            day = Math.Floor(day);
            if (day > 0)
            {
                sb.Append(String.Format("{0} day", day.ToString("#0")));
                if (day > 1)
                    sb.Append("s");
                sb.Append(", ");
            }
            // Negative spans, including the MinValue marker, have a negative hour or minute and
            // yield an empty string. A negative span shorter than a minute keeps both at zero and
            // still shows "0:00 hours".
            if (elapsedTime.Hours < 0 || elapsedTime.Minutes < 0)
            {
                sb = new StringBuilder(String.Empty);
            }
            else
            {
                sb.Append(String.Format("{0}:{1} hours", elapsedTime.Hours, elapsedTime.Minutes.ToString("#00")));
            }
            return sb.ToString();
        }

        #region IComparable Members

        /// <summary>
        /// An argument that is not an ElapsedTime is passed to DateTime.CompareTo unchanged; a null
        /// argument gives -1 after the negation.
        /// </summary>
        public int CompareTo(object obj)
        {
            object objForm = obj;
            if(obj !=null )
            {
                if (obj is ElapsedTime)
                {
                    objForm = ((ElapsedTime) obj).StartTime;
                }
            }
            // Negating reverses the order, so later start times, meaning shorter elapsed times,
            // sort first.
            return this.StartTime.CompareTo(objForm)*-1;
        }

        #endregion

        public ElapsedTime CreateCopy()
        {
            // The copy shares the same Owner reference as this instance.
            return new ElapsedTime(this.StartTime, this.Owner);
        }
    }
}
