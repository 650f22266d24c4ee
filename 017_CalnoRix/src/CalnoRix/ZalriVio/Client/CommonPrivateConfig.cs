/*
 * Keeps the client's private settings as a single XML-serialized object that is read and written
 * through SecureStream. Load deserializes it and fills any missing sections with defaults,
 * returning null when the file is absent or unreadable. Save first refreshes the stored AD
 * connections and key chain from live state, then writes the whole object under a lock. The
 * constructor gives XmlSerializer a partly initialized object, Default gives a fully populated
 * one, and Load patches what the constructor leaves null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using libSecureStream;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Config;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client;

public class CommonPrivateConfig
{
    /// <summary>
    /// Static members are not written by XmlSerializer, so this name never appears in the saved
    /// file.
    /// </summary>
    public static readonly string MultiDomainKeyChain = "MultiDomainKeyChain";

    /// <summary>
    /// Guards Save only; the lock is per instance, so saves from two different instances are not
    /// ordered against each other.
    /// </summary>
    private object oSynclock = new object();

    private ADConnectionsStore _mADConnectionsStore;

    private KeyChainConfig _mKeyChainConfig;

    private bool _mDisableDrillDowns;

    private TablesColumnsSettings _mTablesView;

    private MainViewPreferences _mMainViewPreferences;

    private FormSize _mFormSize;

    private UserPreferences _mUserPreferences;

    private InstructionsConfig _mInstructionsConfig;

    private EventLogFilter _mEventLogFilter;

    private bool _mEnableApplicationHide;

    private DisplayTrayAlerts _mEnableMonitoring;

    private bool _mLogMonitorEvents;

    private bool _mPlaySoundAlerts;

    private LocalSMTPServerSettingsCollection _mSMTPServerSettingsCollection;

    private ProxySettings _mProxySettings;

    /// <summary>
    /// Starts at 0 from the constructor and is 1 in Default, so a file without this element loads
    /// as 0.
    /// </summary>
    private int _mConfigurationVersion;

    private ExportAutomaticConfigList _mExportAutomaticConfigList;

    private string _ReportsDirectory;

    private string _oReportKeyChainItem;

    private string _ReportFileNamePrefix;
    
    private RemoveAfterUninstallArgs _mRemoveAfterUninstallArgs;

    private AgentAdvancedSettings _mAgentAdvancedSettings;

    /// <summary>
    /// Save overwrites this store from the domain cache before writing, so entries set here
    /// directly are replaced by the cache's current connections.
    /// </summary>
    [XmlElement("ADConnectionsStore")]
    public ADConnectionsStore ADConnectionsStore
    {
        get
        {
            return _mADConnectionsStore;
        }
        set
        {
            _mADConnectionsStore = value;
        }
    }

    [XmlElement("KeyChainConfig")]
    public KeyChainConfig KeyChainConfig
    {
        get
        {
            return _mKeyChainConfig;
        }
        set
        {
            _mKeyChainConfig = value;
        }
    }

    [XmlElement("DisableDrillDowns")]
    public bool DisableDrillDowns
    {
        get
        {
            return _mDisableDrillDowns;
        }
        set
        {
            _mDisableDrillDowns = value;
        }
    }

    [XmlElement("TablesView")]
    public TablesColumnsSettings TablesView
    {
        get
        {
            return _mTablesView;
        }
        set
        {
            _mTablesView = value;
        }
    }

    /// <summary>
    /// Has no XmlElement attribute but is still serialized under its property name; the constructor
    /// leaves it null until Default or Load sets it.
    /// </summary>
    public MainViewPreferences MainViewPreferences
    {
        get
        {
            return _mMainViewPreferences;
        }
        set
        {
            _mMainViewPreferences = value;
        }
    }

    [XmlElement("FormSize")]
    public FormSize FormSize
    {
        get
        {
            return _mFormSize;
        }
        set
        {
            _mFormSize = value;
        }
    }

    [XmlElement("UserPreferences")]
    public UserPreferences UserPreferences
    {
        get
        {
            return _mUserPreferences;
        }
        set
        {
            _mUserPreferences = value;
        }
    }

    /// <summary>
    /// The XML element is "Instructions", not the property name, so existing files depend on the
    /// attribute text rather than the property name.
    /// </summary>
    [XmlElement("Instructions")]
    public InstructionsConfig oInstructionsConfig
    {
        get
        {
            return _mInstructionsConfig;
        }
        set
        {
            _mInstructionsConfig = value;
        }
    }

    [XmlElement("EventLogFilter")]
    public EventLogFilter EventLogFilter
    {
        get
        {
            return _mEventLogFilter;
        }
        set
        {
            _mEventLogFilter = value;
        }
    }

    [XmlElement("EnableApplicationHide")]
    public bool EnableApplicationHide
    {
        get
        {
            return _mEnableApplicationHide;
        }
        set
        {
            _mEnableApplicationHide = value;
        }
    }

    /// <summary>
    /// Although named like a flag, this is a DisplayTrayAlerts value; Default sets
    /// OnlyWhenMinimized, while the constructor leaves the enum's default.
    /// </summary>
    [XmlElement("EnableMonitoring")]
    public DisplayTrayAlerts EnableMonitoring
    {
        get
        {
            return _mEnableMonitoring;
        }
        set
        {
            _mEnableMonitoring = value;
        }
    }

    [XmlElement("LogMonitorEvents")]
    public bool LogMonitorEvents
    {
        get
        {
            return _mLogMonitorEvents;
        }
        set
        {
            _mLogMonitorEvents = value;
        }
    }

    [XmlElement("PlaySoundAlerts")]
    public bool PlaySoundAlerts
    {
        get
        {
            return _mPlaySoundAlerts;
        }
        set
        {
            _mPlaySoundAlerts = value;
        }
    }

    [XmlElement("SMTPServerSettingsCollection")]
    public LocalSMTPServerSettingsCollection SMTPServerSettingsCollection
    {
        get
        {
            return _mSMTPServerSettingsCollection;
        }
        set
        {
            _mSMTPServerSettingsCollection = value;
        }
    }

    [XmlElement("ProxySettings")]
    public ProxySettings ProxySettings
    {
        get
        {
            return _mProxySettings;
        }
        set
        {
            _mProxySettings = value;
        }
    }

    public int ConfigurationVersion
    {
        get
        {
            return _mConfigurationVersion;
        }
        set
        {
            _mConfigurationVersion = value;
        }
    }

    /// <summary>
    /// Stored under "ExportScheduleSettings"; changing that string would stop older files from
    /// filling this list.
    /// </summary>
    [XmlElement("ExportScheduleSettings")]
    public ExportAutomaticConfigList ExportAutomaticConfigList
    {
        get
        {
            return _mExportAutomaticConfigList;
        }
        set
        {
            _mExportAutomaticConfigList = value;
        }
    }

    /// <summary>
    /// The three report strings are set by neither the constructor nor Default, so they stay null
    /// unless the loaded file or a caller supplies them.
    /// </summary>
    public string ReportsDirectory
    {
        get
        {
            return _ReportsDirectory;
        }
        set
        {
            _ReportsDirectory = value;
        }
    }

    public string ReportKeyChainItem
    {
        get
        {
            return _oReportKeyChainItem;
        }
        set
        {
            _oReportKeyChainItem = value;
        }
    }

    public string ReportFileNamePrefix
    {
        get
        {
            return _ReportFileNamePrefix;
        }
        set
        {
            _ReportFileNamePrefix = value;
        }
    }


    
    public RemoveAfterUninstallArgs RemoveAfterUninstallArgs
    {
        get
        {
            return _mRemoveAfterUninstallArgs;
        }
        set
        {
            _mRemoveAfterUninstallArgs = value;
        }
    }

    public AgentAdvancedSettings AgentAdvancedSettings
    {
        get
        {
            return _mAgentAdvancedSettings;
        }
        set
        {
            _mAgentAdvancedSettings = value;
        }
    }

    /// <summary>
    /// The object initializer runs after the constructor, so these values replace the constructor's
    /// ones, for example giving ConfigurationVersion 1 instead of 0.
    /// </summary>
    public static CommonPrivateConfig Default => new CommonPrivateConfig
    {
        ADConnectionsStore = new ADConnectionsStore(),
        KeyChainConfig = new KeyChainConfig(KeyChainSource.Machine),
        MainViewPreferences = MainViewPreferences.Default,
        UserPreferences = UserPreferences.Default,
        oInstructionsConfig = InstructionsConfig.Default,
        EventLogFilter = EventLogFilter.Default,
        EnableMonitoring = DisplayTrayAlerts.OnlyWhenMinimized,
        ExportAutomaticConfigList = new ExportAutomaticConfigList(),
        ConfigurationVersion = 1,
        PlaySoundAlerts = true,
        SMTPServerSettingsCollection = LocalSMTPServerSettingsCollection.Default,
        AgentAdvancedSettings = AgentAdvancedSettings.Default,
        ProxySettings = ProxySettings.Default,
        RemoveAfterUninstallArgs = new RemoveAfterUninstallArgs(),
    };

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor, and elements missing from the
    /// file keep the values set here.
    /// </summary>
    public CommonPrivateConfig()
    {
        ADConnectionsStore = new ADConnectionsStore();
        KeyChainConfig = new KeyChainConfig(KeyChainSource.Machine);
        AgentAdvancedSettings = new AgentAdvancedSettings();
        ProxySettings = new ProxySettings();
        SMTPServerSettingsCollection = new LocalSMTPServerSettingsCollection();
        ExportAutomaticConfigList = new CalnoRix.ZalriVio.ADConnections.ExportAutomaticConfigList();
        EnableApplicationHide = false;
        PlaySoundAlerts = true;
    }

    /// <summary>
    /// Returns null both when the file does not exist and when reading fails, so callers must
    /// handle null, for example by falling back to Default.
    /// </summary>
    public static CommonPrivateConfig Load(string path)
    {
        CommonPrivateConfig mmConfig = null;
        try
        {
            if (File.Exists(path))
            {
                XmlSerializer xs = new XmlSerializer(typeof(CommonPrivateConfig));
                // Reads through SecureStream rather than plain File access, so the file must have
                // been written by Save's matching SecureStream writer.
                using (StreamReader r = SecureStream.GetStreamReader(path))
                    mmConfig = (CommonPrivateConfig)xs.Deserialize(r);
            }
            // Sections that are missing in older or partial files are replaced with defaults, so
            // later code can use them without null checks.
            if (mmConfig != null)
            {
                if (mmConfig.MainViewPreferences == null) mmConfig.MainViewPreferences = MainViewPreferences.Default;
                if (mmConfig.oInstructionsConfig == null) mmConfig.oInstructionsConfig = InstructionsConfig.Default;

                // A stored retention period of 0 or -5 is replaced by the default's value, while a
                // positive value such as 30 is kept.
                if (mmConfig.UserPreferences == null)
                    mmConfig.UserPreferences = UserPreferences.Default;
                else if (mmConfig.UserPreferences.EventsRetentionPeriod <= 0)
                    mmConfig.UserPreferences.EventsRetentionPeriod = UserPreferences.Default.EventsRetentionPeriod;
                // An existing filter keeps its other settings, and only a missing FilterIn
                // collection is replaced with an empty one.
                if (mmConfig.EventLogFilter == null)
                    mmConfig.EventLogFilter = EventLogFilter.Default;
                else if (mmConfig.EventLogFilter.FilterIn == null)
                    mmConfig.EventLogFilter.FilterIn = new paEventLogEntryFilterCollection();

                if (mmConfig.RemoveAfterUninstallArgs == null) mmConfig.RemoveAfterUninstallArgs = new RemoveAfterUninstallArgs();
                if (mmConfig.SMTPServerSettingsCollection == null) mmConfig.SMTPServerSettingsCollection = LocalSMTPServerSettingsCollection.Default;

                if (mmConfig.AgentAdvancedSettings == null) mmConfig.AgentAdvancedSettings = AgentAdvancedSettings.Default;
                if (mmConfig.ProxySettings == null) mmConfig.ProxySettings = ProxySettings.Default;
            }
        }
        catch (Exception e)
        {
            // Any failure, including a deserialize error, is traced and turned into a null result
            // instead of being thrown.
            sxTrace.WriteEvent(TraceEventType.Error, "Error during Load Common Private Configuration. " + sxDebug.GetRecursiveException(e));
            mmConfig = null;
        }
        return mmConfig;
    }

    /// <summary>
    /// Unlike Load, failures here are thrown to the caller, wrapped with the original exception as
    /// the inner exception.
    /// </summary>
    public void Save(string path)
    {
        try
        {
            lock (oSynclock)
            {
                // Pulls the current AD connections from the domain cache so the file reflects the
                // live set rather than what was loaded.
                ADConnection[] oADConnections = dsCache.Domains.GetADConnections();
                ADConnectionsStore.Set(oADConnections);
                // Syncs the key chain into this object before serialization so the written XML
                // includes the current key chain state.
                KeyChainConfig.Set();
                // Uses the runtime type, so a subclass instance is serialized with its own members
                // as well.
                XmlSerializer xs = new XmlSerializer(this.GetType());
                using (StreamWriter w = SecureStream.GetStreamWriter(path, false)) xs.Serialize(w, this);
            }

        }
        catch (Exception ex)
        {
            // The message is generic; the inner exception carries the actual cause, such as an I/O
            // or serialization error.
            throw new Exception("Error during Save CommonPrivateConfig.", ex);
        }
    }
}
