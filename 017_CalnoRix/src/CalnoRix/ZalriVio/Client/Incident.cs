/*
 * Turns one triggered alert (a monitored record, the trigger that fired, and a bag of extra values
 * such as states, severity and counters) into what the alert pipeline sends out. GetIncidentInfo
 * builds its result once. It stores folder, computer and trigger ids in IncidentsProperties before
 * filling the metadata variable map that later rendering reads. Email, webhook, push-notification
 * and fallback messages are rendered from that map and from a counter map. The counter map is
 * rewritten for each counter while a repeating template section is expanded. The Get...Actions
 * methods filter the trigger's configured actions by type and skip disabled ones.
 */
using Newtonsoft.Json;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Service;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Models.Templates;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Common;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using log4net;
using ZalriVio.Client.Base.AlertManager;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer;
using CalnoRix.General.Common;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The constructor does not set all per-incident state. The info object, the metadata variables
    /// and the stored folder and computer ids exist only after GetIncidentInfo has run. Any member
    /// that reads ComputerId or FolderId from IncidentsProperties, such as GetComputerRecord or the
    /// FolderName and ComputerName property cases, depends on that call having happened first.
    /// </summary>
    public class Incident
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Literal title that RemoveCounterTitleFromTemplate looks for and deletes when a scheduled
        /// incident has no counters to list. It must match the template text exactly for the
        /// removal to take effect.
        /// </summary>
        private const string cColumsInvolvedMsgTitle = "Columns involved in this incident:";
        /// <summary>
        /// Cache for GetIncidentInfo. It is null until the first call, and every later call returns
        /// the same instance without rebuilding it.
        /// </summary>
        private IncidentInfoObject mIncidentInfo = null;
        /// <summary>
        /// Composite key built in the constructor from trigger id, record global id and incident
        /// type. Key exposes its string form.
        /// </summary>
        private ContinuedIncidentsObservationKeyDescriptor mClientIncidentID = null;
        /// <summary>
        /// Id assigned by the server side after submission. It stays 0 until a caller sets it.
        /// </summary>
        private uint mServerIncidentId = 0;
        private bool mClosedExplicit = false;
        /// <summary>
        /// Set by whoever queues the incident, and IsOldIncident measures age from it. If it is
        /// never assigned it keeps DateTime.MinValue, so any positive expiry span makes the
        /// incident count as old.
        /// </summary>
        public DateTime IncidentEnteredQueue;
        private paRecord mRecord = null;
        private string mRecordGlobalId = string.Empty;
        private IncidentTrigger mTrigger = null;
        /// <summary>
        /// Caller-supplied extra values read by key: "FromState", "ToState", "Action", "CategoryId"
        /// and "Counters". A missing key simply leaves the related text or field out.
        /// </summary>
        private SynchronizedDictionary<string, object> mAdditionalProperties;
        /// <summary>
        /// Values computed in GetIncidentInfo that other members cast back. For example,
        /// GetComputerRecord unboxes "ComputerId" and the FolderName case unboxes "FolderId" as
        /// Guid.
        /// </summary>
        private SynchronizedDictionary<string, object> mIncidentsProperties;
        /// <summary>
        /// Single timestamp for the whole incident, captured in the constructor. Every message,
        /// variable and push payload shows this same moment rather than the time of rendering.
        /// </summary>
        private DateTime mTimeNow;

        /// <summary>
        /// Template variable map keyed by lowercase "$(name)" tokens. The constructor replaces the
        /// initializer value with the factory-built map, and BuildMetaDataTypeValues fills it per
        /// incident.
        /// </summary>
        public Dictionary<string, string> metedateTypeValueMapper = new Dictionary<string, string>();
        /// <summary>
        /// Counter variable map. Like the metadata map it comes from the factory, but
        /// GenericFill...CounterValues overwrites its "$(column...)" entries once per counter while
        /// a repeating section is expanded, so it holds only the last counter's values afterwards.
        /// </summary>
        public Dictionary<string, string> countersTypeValueMapper = new Dictionary<string, string>();

        /// <summary>
        /// Assignment order matters here. Trigger must be set before ClientIncidentID, because
        /// TriggerId and IncidentType both read it, and before the log line, which reads trigger
        /// fields.
        /// </summary>
        public Incident(paRecord record, IncidentTrigger trigger, string globalId, SynchronizedDictionary<string, object> additionalProperties)
        {
            Record = record;
            Trigger = trigger;
            RecordGlobalId = globalId;
            AdditionalProperties = additionalProperties;
            // The configured skew shifts the local clock once. Every timestamp derived later
            // (local, UTC, ticks in push payloads) is based on this adjusted value.
            TimeNow = DateTime.Now.Add(IncidentsTimeSkew.IncidentTimeSkew);
            ClientIncidentID = new ContinuedIncidentsObservationKeyDescriptor(TriggerId, globalId, IncidentType);
            IncidentsProperties = new SynchronizedDictionary<string, object>();
            log.Info(string.Format("[{0}] Incident.ctor: TimeNow= {1} Trigger CreateTime= {2}.", trigger.TriggerID, TimeNow, trigger.CreationTime));
            // Swaps both public maps for the factory-built ones, so the maps hold the factory's
            // entries before any per-incident value is written into them.
            BuildStaticDictionaries();
        }

        /// <summary>
        /// Both factory calls run on every construction, so each incident starts from the factory's
        /// entries rather than from another incident's filled map, as long as the factory returns
        /// new dictionaries.
        /// </summary>
        private void BuildStaticDictionaries()
        {
            metedateTypeValueMapper = AlertsFactory.BuildMetaDataTypeValueMapper();
            countersTypeValueMapper = AlertsFactory.BuildCountersTypeValueMapper();
        }
        public ContinuedIncidentsObservationKeyDescriptor ClientIncidentID
        {
            get { return mClientIncidentID; }
            private set { mClientIncidentID = value; }
        }

        /// <summary>
        /// Returns an empty string when no descriptor is set; the constructor always sets one, so
        /// in practice this is the descriptor's key.
        /// </summary>
        public string Key
        {
            get
            {
                if (ClientIncidentID != null)
                    return ClientIncidentID.Key;
                else
                    return string.Empty;
            }
        }

        //Server identification
        public uint ServerIncidentId
        {
            get { return mServerIncidentId; }
            set { mServerIncidentId = value; }
        }

        public bool ClosedExplicit
        {
            get { return mClosedExplicit; }
            set { mClosedExplicit = value; }
        }

        public paRecord Record
        {
            get { return mRecord; }
            private set { mRecord = value; }
        }

        public string RecordGlobalId
        {
            get { return mRecordGlobalId; }
            private set { mRecordGlobalId = value; }
        }

        public IncidentTrigger Trigger
        {
            get { return mTrigger; }
            private set { mTrigger = value; }
        }

        public SynchronizedDictionary<string, object> AdditionalProperties
        {
            get { return mAdditionalProperties; }
            private set { mAdditionalProperties = value; }
        }

        public SynchronizedDictionary<string, object> IncidentsProperties
        {
            get { return mIncidentsProperties; }
            private set { mIncidentsProperties = value; }
        }

        public DateTime TimeNow
        {
            get { return mTimeNow; }
            set { mTimeNow = value; }
        }

        /// <summary>
        /// Derived from the trigger on every read, so the incident type always follows the Trigger
        /// this incident was built with.
        /// </summary>
        public eIncidentType IncidentType
        {
            get { return Trigger.TriggerType; }
        }

        public string TriggerId
        {
            get { return Trigger.TriggerID; }
        }

        /// <summary>
        /// Lazily builds the server-side info. It resolves the computer and folder ids, copies key
        /// ids into IncidentsProperties, then fills the metadata map and the static incident
        /// properties. Later calls skip all of this and return the cached object, so a record
        /// changed after the first call is not reflected.
        /// </summary>
        public IncidentInfoObject GetIncidentInfo()
        {
            if (mIncidentInfo == null)
            {
                mIncidentInfo = new IncidentInfoObject();

                // Registration-failure records carry their machine id in VdaMachineGuid, and a
                // null value becomes Guid.Empty. Every other record reports its own information
                // source id.
                Guid computerId = (Record.EntityType == eEntityType.RegistrationFailureIncident
                                     ? ((RegistrationFailureIncidentRecord) Record).VdaMachineGuid ?? Guid.Empty
                                     : Record.GetInformationSourceId());

                mIncidentInfo.ComputerId = computerId;
                mIncidentInfo.TableName = ZalriVioSchema.EntityTypeToAssociatedTableName(Record.EntityType);
                mIncidentInfo.TriggerId = TriggerId;
                mIncidentInfo.IncidentStatus = 1;
                var globalArchiveId = AlertsFactory.Current.ConsoleEngine.CurrentOrganizationId;

                // A folder record is its own folder, so its id comes straight from the record.
                // Other records resolve their containing folder first through GetFolderSourceId.
                if (Record.EntityType == eEntityType.Folder)
                {
                    mIncidentInfo.FolderId = new Guid(AlertsFactory.GetRecordUniqueIdentifier(Record, globalArchiveId));
                }
                else
                {
                    var uniqueIdentifier = AlertsFactory.GetRecordUniqueIdentifier(GetFolderSourceId(), globalArchiveId);
                    // An empty or null identifier is stored as Guid.Empty. A non-empty identifier
                    // must be a valid Guid string, or the Guid constructor throws FormatException.
                    mIncidentInfo.FolderId = string.IsNullOrEmpty(uniqueIdentifier) ? Guid.Empty : new Guid(uniqueIdentifier);
                }

                // These entries must exist before BuildMetaDataTypeValues runs. $(compname) and
                // $(fqdn) go through GetComputerRecord, which unboxes ComputerId from this
                // dictionary.
                IncidentsProperties["FolderId"] = mIncidentInfo.FolderId;
                IncidentsProperties["ComputerId"] = mIncidentInfo.ComputerId;
                IncidentsProperties["TriggerId"] = mIncidentInfo.TriggerId;
                IncidentsProperties["IncidentId"] = mIncidentInfo.IncidentId;

                // The metadata variables are filled before the schema-driven properties. Both run
                // only on the first call, inside the cache check.
                BuildMetaDataTypeValues();
                BuildIncidentProperties();
            }

            return mIncidentInfo;
        }

        /// <summary>
        /// Returns the folder whose id identifies the incident's location. Hypervisor folders and
        /// XenDesktop resource folders are replaced by their connection object, and an Azure
        /// resource group by its parent. Any other folder type is returned unchanged.
        /// </summary>
        private paTreeContainerEntityRecord GetFolderSourceId()
        {
            var folder = AlertsFactory.Current.GetRecordFolder(Record);
            if (folder.EntityType == eEntityType.HFolder)
            {
                folder = ((paHypervisorFolder)folder).HypervisorConnection;
            }
            else if (folder.EntityType == eEntityType.XDRFolder)
            {
                folder = ((paXDResourceFolder)folder).XenDesktopConnection;
            }
            else if (folder.EntityType == eEntityType.AzureResourceGroup)
            {
                folder = ((paAzureResourceGroup)folder)?.Parent;
            }

            return folder;
        }
        /// <summary>
        /// Dictionary Fill for Metadata properties
        /// e.g. [$triggertype] = metedateTypeValueMapper["$(triggertype)"]
        /// </summary>

        private void BuildMetaDataTypeValues()
        {
            // Advanced triggers report the fixed text "Advanced Trigger"; others report the
            // description of their incident type.
            metedateTypeValueMapper["$(triggertype)"] = Trigger.ConfigElement.AdvancedTriggerSettings == null
                ? IncidentType.Description()
                : "Advanced Trigger";
            metedateTypeValueMapper["$(triggername)"] = Trigger.TriggerName;
            metedateTypeValueMapper["$(orgname)"] = AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName;
            metedateTypeValueMapper["$(cufoldername)"] = Record.sFolderPath;
            // GetIncidentSubject results start with " - ", so dropping two characters leaves the
            // subject with one leading space. For example " - Machine SRV01 is down" becomes "
            // Machine SRV01 is down".
            metedateTypeValueMapper["$(object)"] = GetIncidentSubject().Substring(2);
            metedateTypeValueMapper["$(compname)"] = GetComputerNameShort();
            metedateTypeValueMapper["$(objectname)"] = Record.GetRecordDisplayName();
            // Passing true omits the "Reported by: " prefix, so the variable holds only the
            // reporter description.
            metedateTypeValueMapper["$(reportedby)"] = GetReportedByString(true);
            metedateTypeValueMapper["$(resourcetype)"] = ZalriVioSchema.EntityTypeToAssociatedTableName(Record.EntityType);
            metedateTypeValueMapper["$(stresslevel)"] = GetStressLevel();
            metedateTypeValueMapper["$(incidenttimestamp)"] = GetIncdinetTimestampPropertyText();
            metedateTypeValueMapper["$(fqdn)"] = GetComputerFQDN();
            metedateTypeValueMapper["$(timezone)"] = GetTimezone();
            // Both timestamps use the current culture's default DateTime format. The UTC variant
            // converts the skew-adjusted local TimeNow.
            metedateTypeValueMapper["$(timestamp)"] = TimeNow.ToString();
            metedateTypeValueMapper["$(utctimestamp)"] = TimeNow.ToUniversalTime().ToString();

            // Type-specific variables are added last. They can therefore overwrite a generic key
            // written above if a helper uses the same token.
            BuildMetaDataTypeValuesExtented();
        }

        /// <summary>
        /// Produces for example "UTC +2 " followed by the standard time-zone name. The sign and
        /// hours come from GetTimeZoneSign.
        /// </summary>
        private string GetTimezone()
        {
            return "UTC " + GetTimeZoneSign() + " " + TimeZone.CurrentTimeZone.StandardName;
        }

        /// <summary>
        /// Returns an empty string when the computer id has no entry in the folder tree.
        /// </summary>
        private string GetComputerFQDN()
        {
            string computerFQDN = string.Empty;

            cuComputerTreeItem computer = GetComputerRecord();

            if (computer != null)
                computerFQDN = computer.sFQDN;

            return computerFQDN;
        }
        /// <summary>
        /// Extention part for build a generic dictionary.
        /// This way, each TriggerIncident can have its own variables values
        /// </summary>
        private void BuildMetaDataTypeValuesExtented()
        {
            // Each helper checks its own record type or property presence, so only the helpers
            // that match the current record add entries. Where two helpers write the same key, the
            // one called later wins.
            MapperAdditionHelper();
            AddEventDataToMapper();
            AddProcessCodeDataToMapper();
            AddExitCodeDataToMapper();
            AddServiceDataToMapper();
            AddSessionValuesToMapper();
            AddSessionStartTimeToMapper();
            AddSessionStateDataToMapper();
            AddDisconnectReasonDataToMapper();
            AddAppPoolValuesToMapper();
            AddLocalDatastoreValuesToMapper();
            AddNetscalerValuesToMapper();
            AddTriggerScheduleToMapper();
            AddOSValuesToMapper();
            AddConnectionFailureValuesToMapper();
        }

        /// <summary>
        /// The numeric state codes are cast to e_SessionState and printed by name. A number that is
        /// not defined in the enum prints as its digits.
        /// </summary>
        private void AddSessionStateDataToMapper()
        {
            if (AdditionalProperties.TryGetValue("FromState", out object FromState))
            {
                metedateTypeValueMapper["$(sessionstatebeforechange)"] = ((e_SessionState)Convert.ToInt32(FromState)).ToString();
            }

            if (AdditionalProperties.TryGetValue("ToState", out object ToState))
            {
                metedateTypeValueMapper["$(sessionstateafterchange)"] = ((e_SessionState)Convert.ToInt32(ToState)).ToString();
            }
        }

        /// <summary>
        /// The "Action" code is turned into readable text by GetComputerReasonDownToString. Unknown
        /// codes produce an empty string.
        /// </summary>
        private void AddDisconnectReasonDataToMapper()
        {
            if (AdditionalProperties.TryGetValue("Action", out object Action))
            {
                metedateTypeValueMapper["$(disconnectreason)"] = GetComputerReasonDownToString((eComputerDownFlags)Convert.ToInt32(Action));
            }
        }
        /// <summary>
        /// Is checking the record type (this), 
        /// Then fill the dictionary with values(KeyValuePair) for specific record type = 
        /// Either Session or XenSession (older)
        /// </summary>

        private void AddSessionStartTimeToMapper()
        {
            // Session start time is taken from whichever session record shape is present. Other
            // record types leave the key untouched.
            if (Record is paSessionRecord sessionRecord)
            {
                metedateTypeValueMapper["$(sessionstarttime)"] = sessionRecord.oData.dtLoginTime;
            }
            else if (Record is paXDSessionRecord xdSessionRecord)
            {
                metedateTypeValueMapper["$(sessionstarttime)"] = xdSessionRecord.dtLoginTime;
            }
        }
        /// <summary>
        /// Is checking the record type (this), 
        /// Then fill the dictionary with values(KeyValuePair) for specific record type = 
        /// Either Session or XenSession (older).
        /// </summary>
        private void AddSessionValuesToMapper()
        {
            // Both session record shapes feed the same seven keys, so templates work unchanged for
            // either kind of session.
            if (Record is paSessionRecord sessionRecord)
            {
                metedateTypeValueMapper["$(username)"] = sessionRecord.oData.sUserName;
                metedateTypeValueMapper["$(sessionname)"] = sessionRecord.oData.sSessionName;
                metedateTypeValueMapper["$(sessionid)"] = sessionRecord.oData.iSessionID.ToString();
                metedateTypeValueMapper["$(sessioncompname)"] = sessionRecord.oData.sServerName;
                metedateTypeValueMapper["$(clientname)"] = sessionRecord.oData.sClientName;
                metedateTypeValueMapper["$(clientip)"] = sessionRecord.oData.oClientIP;
                metedateTypeValueMapper["$(initialprogram)"] = sessionRecord.oData.sApplication;
            }
            else if (Record is paXDSessionRecord xdSessionRecord)
            {
                metedateTypeValueMapper["$(username)"] = xdSessionRecord.sUserName;
                metedateTypeValueMapper["$(sessionname)"] = xdSessionRecord.sSessionName;
                metedateTypeValueMapper["$(sessionid)"] = xdSessionRecord.iSessionID.ToString();
                metedateTypeValueMapper["$(sessioncompname)"] = xdSessionRecord.sServerName;
                metedateTypeValueMapper["$(clientname)"] = xdSessionRecord.sClientName;
                metedateTypeValueMapper["$(clientip)"] = xdSessionRecord.oClientIP;
                metedateTypeValueMapper["$(initialprogram)"] = xdSessionRecord.sApplication;
            }
        }

        /// <summary>
        /// Only process records carry an exit code. For others the method returns without touching
        /// the map.
        /// </summary>
        private void AddExitCodeDataToMapper()
        {
            if (!(Record is paProcessRecord processRecord))
                return;
            metedateTypeValueMapper["$(exitcode)"] = processRecord.oData.iExitCode.ToString();
        }
        /// <summary>
        /// Is checking the record type (this), 
        /// Then fill the dictionary with values(KeyValuePair) for specific record type = 
        /// Process Record
        /// </summary>

        private void AddProcessCodeDataToMapper()
        {
            // Process records also write $(sessionid) and $(username). The session-id value is the
            // process's own session id, not a session record's.
            if (!(Record is paProcessRecord processRecord))
                return;
            metedateTypeValueMapper["$(processname)"] = processRecord.oData.sName;
            metedateTypeValueMapper["$(processid)"] = processRecord.oData.iPID.ToString();
            metedateTypeValueMapper["$(sessionid)"] = processRecord.oData.iSessionID.ToString();
            metedateTypeValueMapper["$(processcompname)"] = processRecord.oData.sServerName;
            metedateTypeValueMapper["$(username)"] = processRecord.UserName;
            metedateTypeValueMapper["$(processimagename)"] = processRecord.oData.sEXEName;
            metedateTypeValueMapper["$(processexeversion)"] = processRecord.oData.sEXEVersion;
            metedateTypeValueMapper["$(processproductname)"] = processRecord.oData.sProductName;
            metedateTypeValueMapper["$(processproductversion)"] = processRecord.oData.sProductVersion;
            metedateTypeValueMapper["$(processmanufacturer)"] = processRecord.oData.sManufacturerName;
            metedateTypeValueMapper["$(processusername)"] = processRecord.oData.sUserName;
            metedateTypeValueMapper["$(processcommandline)"] = processRecord.oData.sCommandLine;
        }
        /// <summary>
        /// Is checking the record type (this), 
        /// Then fill the dictionary with values(KeyValuePair) for specific record type = 
        /// Service Record
        /// </summary>
        private void AddServiceDataToMapper()
        {
            // Any exception while reading service data is logged and swallowed. Keys already
            // written before the failure stay in the map.
            try
            {
                if (!(Record is paServiceRecord serviceRecord))
                    return;

                metedateTypeValueMapper["$(servicename)"] = serviceRecord.oData.ServiceDisplayName;
                metedateTypeValueMapper["$(servicestatus)"] = serviceRecord.oData.ServiceStatus;
                metedateTypeValueMapper["$(servicecompname)"] = serviceRecord.oData.ComputerName;
                metedateTypeValueMapper["$(servicestartuptype)"] = serviceRecord.oData.ServiceStartupType;
            }
            catch (Exception ex)
            {
                log.Error($"An error occurred during {nameof(AddServiceDataToMapper)}.", ex);
            }

        }

        /// <summary>
        /// Gathers the structured trigger data used for JSON-style output. Counters come from the
        /// legacy/standard or advanced reader depending on IsComplexTrigger. EventData and
        /// SessionData are null when the record is not an event or no state change was supplied.
        /// </summary>
        public TriggerRelatedParameters GetAllTriggerRelatedParameters()
        {
            var triggerRelatedParameters = new TriggerRelatedParameters
            {
                TriggerName = Trigger.TriggerName,
                ReportedBy = GetReportedByString(true),
                TimeStamp = TimeNow,
                UTCTimestamp = TimeNow.ToUniversalTime(),
                Timezone = GetTimezone(),
                EventData = GetEventData(),
                Counters = !Trigger.IsComplexTrigger ? GetStandardCounterAndLegacyTriggersCounters() : GetAdvancedTriggersCounters(),
            };

            // Assigned after the initializer. It may be null, which marks "no session state
            // change" for consumers.
            triggerRelatedParameters.SessionData = GetTriggerSessionData();

            return triggerRelatedParameters;
        }

        /// <summary>
        /// Collects the before/after session states from AdditionalProperties. If neither key is
        /// present (or both names are empty), it returns null rather than an empty object.
        /// </summary>
        private TriggerSessionData GetTriggerSessionData()
        {
            var sessinoData = new TriggerSessionData();

            if (AdditionalProperties.TryGetValue("FromState", out object FromState))
            {
                sessinoData.ValueBefore = ((e_SessionState)Convert.ToInt32(FromState)).ToString();
            }

            if (AdditionalProperties.TryGetValue("ToState", out object ToState))
            {
                sessinoData.ValueAfter = ((e_SessionState)Convert.ToInt32(ToState)).ToString();
            }

            // One state alone is enough to return the object. For example, only "ToState" gives a
            // ValueBefore of null and a filled ValueAfter.
            if (string.IsNullOrEmpty(sessinoData.ValueBefore) && string.IsNullOrEmpty(sessinoData.ValueAfter))
            {
                return null;
            }

            return sessinoData;
        }
        /// <summary>
        /// Is checking the record type (this), 
        /// </summary>
        private TriggerEventData GetEventData()
        {
            // Non-event records yield null, so callers must treat EventData as optional.
            if (!(Record is paEventRecord eventRecord))
                return null;

            return new TriggerEventData
            {
                EventSource = eventRecord.Source,
                EventType = eventRecord.EntryType.ToString(),
                EventID = eventRecord.EventID,
                EventFullMsg = eventRecord.Message
            };
        }

        /// <summary>
        /// Returns null when the "Counters" key is missing or holds a different dictionary type. An
        /// empty dictionary yields an empty array.
        /// </summary>
        private ColumsCounter[] GetStandardCounterAndLegacyTriggersCounters()
        {
            if (!AdditionalProperties.TryGetValue("Counters", out object counters))
            {
                return null;
            }

            var colsAndCounters = new List<ColumsCounter>();
            // The value must be exactly Dictionary<string, StressedCounterInfo>. An advanced
            // counters dictionary stored under the same key is rejected here and read only by
            // GetAdvancedTriggersCounters.
            if (!(counters is Dictionary<string, StressedCounterInfo> stressedCounters))
                return null;

            colsAndCounters.AddRange(stressedCounters.Values.Select<StressedCounterInfo, ColumsCounter>(GetCounterRelatedParameters));
            return colsAndCounters.ToArray();
        }

        /// <summary>
        /// Mirror of the standard reader for advanced triggers. It applies the same null rules but
        /// accepts only Dictionary&lt;string, AdvancedTriggersCounterInfo&gt;.
        /// </summary>
        private ColumsCounter[] GetAdvancedTriggersCounters()
        {
            if (!AdditionalProperties.TryGetValue("Counters", out object counters))
            {
                return null;
            }

            var colsAndCounters = new List<ColumsCounter>();
            if (!(counters is Dictionary<string, AdvancedTriggersCounterInfo> advancedCounters))
                return null;

            colsAndCounters.AddRange(advancedCounters.Values.Select<AdvancedTriggersCounterInfo, ColumsCounter>(GetCounterRelatedParameters));
            return colsAndCounters.ToArray();
        }

        /// <summary>
        /// Event records fill event variables and also $(username), taken from the event's user.
        /// </summary>
        private void AddEventDataToMapper()
        {
            if (!(Record is paEventRecord eventRecord))
                return;

            metedateTypeValueMapper["$(eventmachinename)"] = eventRecord.MachineName;
            metedateTypeValueMapper["$(eventsource)"] = eventRecord.Source;
            metedateTypeValueMapper["$(eventtype)"] = eventRecord.EntryType.ToString();
            metedateTypeValueMapper["$(eventid)"] = eventRecord.EventID.ToString();
            metedateTypeValueMapper["$(username)"] = eventRecord.UserName;
            metedateTypeValueMapper["$(eventfullmsg)"] = eventRecord.Message;
        }
        /// <summary>
        /// Mapper Addition Helper to add more variables that are missing in the AlertsFactory Mapper (legacy ones)
        /// </summary>
        private void MapperAdditionHelper()
        {
            // Reads record properties by schema id and adds a variable only when the value
            // converts to a non-empty string. Absent properties keep whatever the factory map
            // already held for that token.
            if (TryGetRecordProperty("citrixReceiverVersion", out string citrixReceiverVersion))
            {
                metedateTypeValueMapper["$(citrixreceiverversion)"] = citrixReceiverVersion;
            }
            // The same source property can feed more than one token. sBranchName fills both
            // $(branchname) and $(sessionbranchname), and UserLogonServer fills both
            // $(sessionlogonserver) and $(userlogonserver).
            if (TryGetRecordProperty("sBranchName", out string sBranchName))
            {
                metedateTypeValueMapper["$(branchname)"] = sBranchName;
            }
            if (TryGetRecordProperty("UserFullName", out string userFullName))
            {
                metedateTypeValueMapper["$(sessionaccountname)"] = userFullName;
            }
            if (TryGetRecordProperty("sClientName", out string clientName))
            {
                metedateTypeValueMapper["$(sessionclientname)"] = clientName;
            }
            if (TryGetRecordProperty("ActiveApplication", out string activeApplication))
            {
                metedateTypeValueMapper["$(sessioninitialprogram)"] = activeApplication;
            }
            if (TryGetRecordProperty("ActiveApplicationPID", out string activePid))
            {
                metedateTypeValueMapper["$(sessioninitialprogrampid)"] = activePid;
            }
            if (TryGetRecordProperty("sBranchName", out string sessionBranchName))
            {
                metedateTypeValueMapper["$(sessionbranchname)"] = sessionBranchName;
            }
            if (TryGetRecordProperty("UserLogonServer", out string LogonServer))
            {
                metedateTypeValueMapper["$(sessionlogonserver)"] = LogonServer;
            }
            if (TryGetRecordProperty("oClientIP", out string oClientIP))
            {
                metedateTypeValueMapper["$(sessionclientip)"] = oClientIP;
            }
            if (TryGetRecordProperty("UserLogonServer", out string UserLogonServer))
            {
                metedateTypeValueMapper["$(userlogonserver)"] = UserLogonServer;
            }


            // FromState and ToState are converted exactly as in AddSessionStateDataToMapper. They
            // are stored under generic value tokens, and ToState additionally under
            // $(sessionsessionstate).
            if (AdditionalProperties.TryGetValue("FromState", out object FromState2))
            {
                metedateTypeValueMapper["$(valuebefore)"] = ((e_SessionState)Convert.ToInt32(FromState2)).ToString();
            }
            if (AdditionalProperties.TryGetValue("ToState", out object ToState2))
            {
                metedateTypeValueMapper["$(valueafter)"] = ((e_SessionState)Convert.ToInt32(ToState2)).ToString();
            }
            if (AdditionalProperties.TryGetValue("ToState", out object ToState))
            {
                metedateTypeValueMapper["$(sessionsessionstate)"] = ((e_SessionState)Convert.ToInt32(ToState)).ToString();
            }
        }

        /// <summary>
        /// Only scheduled triggers get a schedule description. A trigger without schedule settings
        /// stores null under the key.
        /// </summary>
        private void AddTriggerScheduleToMapper()
        {
            if (IncidentType == eIncidentType.Scheduled)
                metedateTypeValueMapper["$(triggerschedule)"] = Trigger.TriggerScheduleSettings?.GetScheduleDescription();
        }

        /// <summary>
        /// Returns false for a null value or one whose ToString is empty. In that case the out
        /// value stays "". For example, an int 4 yields true with "4".
        /// </summary>
        private bool TryGetRecordProperty(string propertyID, out string propertyValue)
        {
            propertyValue = string.Empty;
            var result = Record.GetPropertyValue(propertyID);
            if (result == null)
                return false;
            var propertyStringValue = result.ToString();
            if (string.IsNullOrEmpty(propertyStringValue))
                return false;
            propertyValue = propertyStringValue;
            return true;
        }

        /// <summary>
        /// Application-pool records expose appType. Other records leave $(applicationtype) at its
        /// factory value.
        /// </summary>
        private void AddAppPoolValuesToMapper()
        {
            if (TryGetRecordProperty("appType", out string appType))
            {
                metedateTypeValueMapper["$(applicationtype)"] = appType;
            }
        }
        private void AddLocalDatastoreValuesToMapper()
        {
            if (TryGetRecordProperty("Local", out string Local))
            {
                metedateTypeValueMapper["$(localdatastore)"] = Local;
            }
        }
        /// <summary>
        /// OS values are read by property id, so they apply to any record that defines these
        /// properties.
        /// </summary>
        private void AddOSValuesToMapper()
        {
            if (TryGetRecordProperty("sOSServicePack", out string sOSServicePack))
            {
                metedateTypeValueMapper["$(osservicepack)"] = sOSServicePack;
            }
            if (TryGetRecordProperty("iCPUCount", out string iCPUCount))
            {
                metedateTypeValueMapper["$(oscpucount)"] = iCPUCount;
            }
            if (TryGetRecordProperty("iTotalRAM", out string iTotalRAM))
            {
                // The raw RAM value is parsed and reformatted by MemorySize before it reaches the
                // template.
                metedateTypeValueMapper["$(ostotalmemoryinstalled)"] = new MemorySize(iTotalRAM).ToString();
            }
            if (TryGetRecordProperty("UpTime", out string UpTime))
            {
                metedateTypeValueMapper["$(osuptime)"] = UpTime;
            }

            if (TryGetRecordProperty("oUserSessions", out string oUserSessions))
            {
                metedateTypeValueMapper["$(ossessioncountgroup)"] = oUserSessions;
            }
            if (TryGetRecordProperty("HostName", out string HostName))
            {
                metedateTypeValueMapper["$(oshostname)"] = HostName;
            }
        }
        /// <summary>
        /// Host-level properties. Hyperthreading and MaintenanceMode are rendered as
        /// Enable/Disable, and installed memory through MemorySize.
        /// </summary>
        private void AddNetscalerValuesToMapper()
        {
            if (TryGetRecordProperty("ServerVendor", out string ServerVendor))
            {
                metedateTypeValueMapper["$(hostservervendor)"] = ServerVendor;
            }
            if (TryGetRecordProperty("ServerModel", out string ServerModel))
            {
                metedateTypeValueMapper["$(hostservermodel)"] = ServerModel;
            }
            if (TryGetRecordProperty("CPUModel", out string CPUModel))
            {
                metedateTypeValueMapper["$(hostcpumodel)"] = CPUModel;
            }
            if (TryGetRecordProperty("Hyperthreading", out string Hyperthreading))
            {
                // An unparsable value stores an empty string, because
                // GetEnableDisableStringFromString returns "" when parsing fails.
                metedateTypeValueMapper["$(hosthyperthreading)"] = GetEnableDisableStringFromString(Hyperthreading);
            }
            if (TryGetRecordProperty("PhysicalMem", out string PhysicalMem))
            {
                metedateTypeValueMapper["$(hostinstalledmemory)"] = new MemorySize(PhysicalMem).ToString();
            }
            if (TryGetRecordProperty("HostVersion", out string HostVersion))
            {
                metedateTypeValueMapper["$(hosthypervisorversion)"] = HostVersion;
            }
            if (TryGetRecordProperty("NumberOfNICs", out string NumberOfNICs))
            {
                metedateTypeValueMapper["$(hostnumberofnics)"] = NumberOfNICs;
            }
            if (TryGetRecordProperty("MaintenanceMode", out string MaintenanceMode))
            {
                metedateTypeValueMapper["$(hostmaintenancemode)"] = GetEnableDisableStringFromString(MaintenanceMode);
            }
        }
        /// <summary>
        /// Connection-failure variables are filled only for records of that entity type, even if
        /// another record exposes properties with the same ids.
        /// </summary>
        private void AddConnectionFailureValuesToMapper()
        {
            if (Record.EntityType != eEntityType.ConnectionFailureIncident)
                return;

            if (TryGetRecordProperty("UserName", out string userNameConnection))
            {
                metedateTypeValueMapper["$(ctxconnusername)"] = userNameConnection;
            }
            if (TryGetRecordProperty("MachineName", out string machineName))
            {
                metedateTypeValueMapper["$(ctxconnmachinename)"] = machineName;
            }
            if (TryGetRecordProperty("DesktopGroupName", out string deliveryGroup))
            {
                metedateTypeValueMapper["$(ctxconndeliverygroup)"] = deliveryGroup;
            }
            if (TryGetRecordProperty("Outcome", out string outcome))
            {
                metedateTypeValueMapper["$(ctxconnoutcome)"] = outcome;
            }
            if (TryGetRecordProperty("FailureMessage", out string failureMessage))
            {
                metedateTypeValueMapper["$(ctxconnfailuremessage)"] = failureMessage;
            }
            if (TryGetRecordProperty("FailureStage", out string failureStage))
            {
                metedateTypeValueMapper["$(ctxconnfailurestage)"] = failureStage;
            }
            if (TryGetRecordProperty("Protocol", out string protocol))
            {
                metedateTypeValueMapper["$(ctxconnprotocol)"] = protocol;
            }
            if (TryGetRecordProperty("ClientName", out string clientName))
            {
                metedateTypeValueMapper["$(ctxconnclientname)"] = clientName;
            }
            if (TryGetRecordProperty("ClientAddress", out string clientAddress))
            {
                metedateTypeValueMapper["$(ctxconnclientaddress)"] = clientAddress;
            }
            if (TryGetRecordProperty("AttemptTimeUtc", out string attemptTimeUtc))
            {
                metedateTypeValueMapper["$(ctxconneventtime)"] = attemptTimeUtc;
            }
            if (TryGetRecordProperty("FailureCategory", out string failureCategory))
            {
                metedateTypeValueMapper["$(ctxconnfailurecategory)"] = failureCategory;
            }
            if (TryGetRecordProperty("UserUpn", out string userUpn))
            {
                metedateTypeValueMapper["$(ctxconnupn)"] = userUpn;
            }
        }
        /// <summary>
        /// Parses the text as a float with current-culture rules. "0" gives "Disable", "1" or "0.5"
        /// gives "Enable", and "abc" gives "".
        /// </summary>
        private string GetEnableDisableStringFromString(string hyperthreading)
        {
            string enableDisable = string.Empty;

            if (float.TryParse(hyperthreading.ToString(), out float iHyperthreading))
            {
                enableDisable = (iHyperthreading == 0) ? "Disable" : "Enable";
            }

            return enableDisable;
        }

        /// <summary>
        /// Writes one IncidentProperty per non-dynamic column of the incident type's schema. Each
        /// value comes from the column's writer provider. A failure on one column is logged and
        /// skipped, so the list can be partial. It writes into mIncidentInfo, which GetIncidentInfo
        /// creates first.
        /// </summary>
        private void BuildIncidentProperties()
        {
            var incidentProperties = IncidentsSchema.Current.GetTableDescriptor(IncidentType).Columns.Values;
            foreach (var incidentPropertyDescriptor in incidentProperties)
            {
                //The property value will writen on demand later
                if (incidentPropertyDescriptor.SourceType == eSourcePropertyType.DYNAMIC)
                    continue;

                try
                {
                    var incidentProperty = new IncidentProperty {PropertyName = incidentPropertyDescriptor.Name};

                    var incidentEventArg = new ZalriVioIncidentEventArg(this) {Property = incidentPropertyDescriptor};

                    // The writer is looked up by the provider name configured on the column
                    // descriptor and cast to IIncidentPropertyWriter. A lookup or cast failure
                    // lands in the catch below.
                    var propertyWriter = (IIncidentPropertyWriter)IncidentsSchema.GetIncidentProvider(incidentPropertyDescriptor.WriterProviderName, typeof(IIncidentPropertyWriter));
                    // Invariant culture keeps numbers and dates in the stored value independent of
                    // the machine's locale.
                    incidentProperty.Value = Convert.ToString(propertyWriter.WriteIncdientProperty(incidentEventArg), CultureInfo.InvariantCulture);

                    mIncidentInfo.IncidentProperties.Add(incidentProperty);
                }
                catch (Exception ex)
                {
                    log.Error("Error during write incident property.", ex);
                }
            }
        }

        /// <summary>
        /// Renders a webhook body. Counter sections are expanded first, with JSON string encoding
        /// of counter values. Metadata variables are replaced next. The multi-counter wrapper is
        /// then cleaned, trailing commas before a closing brace or bracket are removed, and
        /// carriage returns are stripped.
        /// </summary>
        public string FillWebHookVariablesForText(string data)
        {
            var renderer = new TemplateRenderer(data);
            // Counters go first, so the ListOfColumns placeholder is replaced before the metadata
            // pass sees the text. The final true tells the counter expansion to JSON-encode values
            // and drop CR/LF.
            UpdateVariablesInTemplate(renderer, true, true);
            renderer.UpdateVariablesInTemplate(metedateTypeValueMapper, true, true);
            var cleanedData = UserTemplateTransformerHelper.CleanMultiCounterWrapper(renderer.Render());
            // Removes a comma followed only by whitespace and then } or ]. For example `{"a":1, }`
            // becomes `{"a":1 }`, which keeps the JSON valid when a last item was left empty.
            var resultedData = Regex.Replace(cleanedData, @"\,(?=\s*?[\}\]])", string.Empty);
            resultedData = resultedData.Replace("\r", "");

            return resultedData;
        }
        /// <summary>
        /// Only metadata variables are substituted, so counter tokens are not expanded in URLs. The
        /// Uri constructor throws UriFormatException if the rendered text is not a valid absolute
        /// URI.
        /// </summary>
        public Uri FillWebHookVariablesForUri(string data)
        {
            var renderer = new TemplateRenderer(data);
            renderer.UpdateVariablesInTemplate(metedateTypeValueMapper, true, false);
            var resultedData = renderer.Render();
            return new Uri(resultedData);
        }

        /// <summary>
        /// Builds one ActionInfo per enabled email action, then one per enabled push-notification
        /// action. Each ActionInfo gets its type, repeat limit and organization. Its parameters
        /// dictionary is completed before SerializeParameters, so the serialized form contains the
        /// rendered subject, message or payload.
        /// </summary>
        public List<ActionInfo> GetServerActions()
        {
            List<ActionInfo> serverActions = new List<ActionInfo>();
            List<IncidentEmailAction> actionsProperties = GetEmailActionsProperties();
            ActionInfo actionInfo = null;
            foreach (IncidentEmailAction actionProperties in actionsProperties)
            {
                actionInfo = new ActionInfo();

                actionInfo.ActionType = Convert.ToInt32(actionProperties.TaskType);
                actionInfo.MaxRepettions = actionProperties.ResendBehavior.MaxRepettions;
                actionInfo.OrganizationId = AlertsFactory.Current.ConsoleEngine.CurrentOrganizationId;
                // Writes "Subject" and "Message" into the action's own parameter dictionary. The
                // serialization on the next line depends on this having happened first.
                BuildEmailMessage(actionProperties.TemplateID, actionProperties.ActionParameters, actionProperties.IsAddObjectNameToSubject, actionProperties.isAddTriggerNameToSubject);
                actionInfo.SerializeParameters(actionProperties.ActionParameters);
                serverActions.Add(actionInfo);
            }

            foreach (IncidentPushNotificationAction actionProperties in GetPushNotificationsActionsProperties())
            {
                actionInfo = new ActionInfo();

                actionInfo.ActionType = Convert.ToInt32(actionProperties.TaskType);
                // Push-notification actions may come without resend settings. MaxRepettions then
                // keeps its default.
                if (actionProperties.ResendBehavior != null)
                {
                    actionInfo.MaxRepettions = actionProperties.ResendBehavior.MaxRepettions;
                }
                actionInfo.OrganizationId = AlertsFactory.Current.ConsoleEngine.CurrentOrganizationId;

                BuildPushNotificationsParametersAndMessage(actionProperties.ActionParameters);
                actionInfo.SerializeParameters(actionProperties.ActionParameters);
                serverActions.Add(actionInfo);
            }

            return serverActions;
        }

        /// <summary>
        /// Fills the push payload parameters. Display texts and the DataSet XML body are encrypted,
        /// while ids, ticks and numeric codes stay plain. Existing keys are overwritten.
        /// </summary>
        private void BuildPushNotificationsParametersAndMessage(Dictionary<string, string> dictionaryParameters)
        {
            dictionaryParameters["RecordName"] = NotificationsEncryptor.Encrypt(Record.GetRecordDisplayName());
            dictionaryParameters["TriggerName"] = NotificationsEncryptor.Encrypt(Trigger.TriggerName);
            dictionaryParameters["NotificationBody"] = NotificationsEncryptor.Encrypt(BuildPushNotificationsObject());
            dictionaryParameters["TriggerId"] = TriggerId;
            dictionaryParameters["RecordId"] = RecordGlobalId;
            // UTC ticks of TimeNow, giving a culture-free timestamp.
            dictionaryParameters["TimeStamp"] = TimeNow.ToUniversalTime().Ticks.ToString();
            dictionaryParameters["IncidentType"] = Convert.ToString((int)IncidentType);
            dictionaryParameters["PrevMsg"] = NotificationsEncryptor.Encrypt(GetSummaryIncidentMessage());
            // The image type is sent as its integer value, formatted with Convert.ToString.
            dictionaryParameters["IncidentImageType"] = Convert.ToString(GetIncidentImageType());
        }

        /// <summary>
        /// Chooses the notification icon. Counter-based incident types use Warning for advanced
        /// triggers, or otherwise map the "CategoryId" severity. Event, process, logon/logoff,
        /// session-state and machine-down incidents have their own icons. Any other type gets None.
        /// </summary>
        private int GetIncidentImageType()
        {
            var pushNotificationIncidentImageType = eIncidentImageType.None;
            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_HOST_CONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                case eIncidentType.GpuStress:
                case eIncidentType.VGpuStress:
                    // For advanced triggers, break exits the outer switch at once, so CategoryId
                    // is not consulted.
                    if (Trigger.ConfigElement.AdvancedTriggerSettings != null)
                    {
                        pushNotificationIncidentImageType = eIncidentImageType.Warning;
                        break;
                    }

                    // Without a CategoryId, or with an Unknown or unlisted severity, the icon
                    // stays None. Severe maps to Critical.
                    if (AdditionalProperties.TryGetValue("CategoryId", out object CategoryID))
                    {
                        switch ((eRecordSeverityLevel)Convert.ToInt32(CategoryID))
                        {
                            case eRecordSeverityLevel.Unknown:
                                break;
                            case eRecordSeverityLevel.Normal:
                                pushNotificationIncidentImageType = eIncidentImageType.None;
                                break;
                            case eRecordSeverityLevel.Info:
                                pushNotificationIncidentImageType = eIncidentImageType.Information;
                                break;
                            case eRecordSeverityLevel.Warning:
                                pushNotificationIncidentImageType = eIncidentImageType.Warning;
                                break;
                            case eRecordSeverityLevel.Severe:
                                pushNotificationIncidentImageType = eIncidentImageType.Critical;
                                break;
                            default:
                                break;
                        }
                    }

                    break;
                case eIncidentType.EventEntryRecieved:
                    pushNotificationIncidentImageType = eIncidentImageType.EventEntryRecieved;
                    break;
                case eIncidentType.ProcessStarted:
                    pushNotificationIncidentImageType = eIncidentImageType.ProcessStarted;
                    break;
                case eIncidentType.ProcessExited:
                    pushNotificationIncidentImageType = eIncidentImageType.ProcessExited;
                    break;
                case eIncidentType.UserLoggedOn:
                    pushNotificationIncidentImageType = eIncidentImageType.UserLoggedOn;
                    break;
                case eIncidentType.UserLoggedOff:
                    pushNotificationIncidentImageType = eIncidentImageType.UserLoggedOff;
                    break;
                case eIncidentType.SessionStateChanged:
                    pushNotificationIncidentImageType = eIncidentImageType.SessionStateChanged;
                    break;
                case eIncidentType.ComputerDown:
                    pushNotificationIncidentImageType = eIncidentImageType.ComputerDown;
                    break;
                default:
                    break;
            }

            return (int)pushNotificationIncidentImageType;
        }

        /// <summary>
        /// Builds the short preview text for a push notification. Each incident type has its own
        /// one-line sentence, and the result is cut to at most 100 characters.
        /// </summary>
        private string GetSummaryIncidentMessage()
        {
            string machineName = null;
            string sessionName = null;
            string outputMessage = null;
            object property;
            StringBuilder sb = new StringBuilder();

            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_HOST_CONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                case eIncidentType.GpuStress:
                case eIncidentType.VGpuStress:
                    var incidentProperty = new IncidentProperty();
                    if (AdditionalProperties.TryGetValue("CategoryId", out property))
                    {
                        incidentProperty.PropertyName = "CategoryId";
                        incidentProperty.Value = Convert.ToInt32(property).ToString();
                    }

                    // For example, ComputerStress on SRV01 with a CategoryId that casts to Warning
                    // produces "Machine SRV01 entered Warning stress".
                    sb.AppendFormat("{0} entered {1} stress", ObjectTypeToString(IncidentType, Record), (eRecordSeverityLevel)Convert.ToInt32(incidentProperty.Value));
                    break;
                case eIncidentType.EventEntryRecieved:
                    paEventRecord eventIncidentRecord = Record as paEventRecord;
                    // Assumes the record is an event record for this incident type; the `as` cast
                    // is dereferenced without a null check.
                    sb.AppendFormat("Windows event {0} from source {1} logged on {2}", eventIncidentRecord.EventID.ToString(), eventIncidentRecord.Source, eventIncidentRecord.MachineName);
                    break;
                case eIncidentType.ProcessStarted:
                    paProcessRecord processStartedRecord = Record as paProcessRecord;
                    sb.AppendFormat("Process {0} started on {1}", processStartedRecord.oData.sName, processStartedRecord.oData.sServerName);
                    break;
                case eIncidentType.ProcessExited:
                    paProcessRecord processTerminatedRecord = Record as paProcessRecord;
                    sb.AppendFormat("Process {0} exited on {1}", processTerminatedRecord.oData.sName, processTerminatedRecord.oData.sServerName);
                    break;
                case eIncidentType.UserLoggedOn:
                    // The account and server names are written into locals called machineName and
                    // sessionName. In the sentence the first is the user and the second the
                    // server.
                    GetAccountAndSessionNames(Record, out machineName, out sessionName);
                    sb.AppendFormat("User {0} logged in to {1}", machineName, sessionName);
                    break;
                case eIncidentType.UserLoggedOff:
                    GetAccountAndSessionNames(Record, out machineName, out sessionName);
                    sb.AppendFormat("User {0} logged off from {1}", machineName, sessionName);
                    break;
                case eIncidentType.SessionStateChanged:
                    string fromState = null;
                    string toState = null;
                    GetAccountAndSessionNames(Record, out machineName, out sessionName);
                    if (AdditionalProperties.TryGetValue("FromState", out property))
                    {
                        fromState = ((e_SessionState)Convert.ToInt32(property)).ToString();
                    }
                    if (AdditionalProperties.TryGetValue("ToState", out property))
                    {
                        toState = ((e_SessionState)Convert.ToInt32(property)).ToString();
                    }
                    sb.AppendFormat("Session for user {0} on {1} changed from {2} to {3}", machineName, sessionName, fromState, toState);
                    break;
                case eIncidentType.ComputerDown:
                    string computerName = null;
                    var machineRecod = Record as paMachineRecord;
                    // Without an "Action" value nothing is appended for a machine-down incident,
                    // so the preview is empty.
                    if (AdditionalProperties.TryGetValue("Action", out property))
                    {
                        computerName = GetComputerReasonDownToString((eComputerDownFlags)Convert.ToInt32(property));
                        if (machineRecod != null)
                        {
                            sb.AppendFormat("Machine {0} is down ({1})", machineRecod.sName, computerName);
                        }
                        else
                        {
                            sb.AppendFormat("A Machine is down ({0})", computerName);
                        }
                    }
                    break;
                default:
                    break;
            }

            outputMessage = sb.ToString();
            // Hard cut at 100 characters with no ellipsis. A 130-character sentence loses its last
            // 30 characters.
            if (outputMessage.Length > 100)
                outputMessage = outputMessage.Substring(0, 100);

            return outputMessage;
        }

        /// <summary>
        /// Prefixes the record's display name with a type word. ComputerStress gives "Machine
        /// SRV01", and types without a word give just "SRV01". The separating space is added only
        /// when the word is not empty.
        /// </summary>
        private static string ObjectTypeToString(eIncidentType incidentType, paRecord record)
        {
            string header;

            switch (incidentType)
            {
                case eIncidentType.FolderStress:
                    header = "Folder";
                    break;
                case eIncidentType.ComputerStress:
                    header = "Machine";
                    break;
                case eIncidentType.SessionStress:
                    header = "Session";
                    break;
                case eIncidentType.ProcessStress:
                    header = "Process";
                    break;
                case eIncidentType.APPLICATION:
                    header = "Account";
                    break;
                case eIncidentType.FABRIC:
                    header = "Host";
                    break;
                case eIncidentType.NetScalerStress:
                    header = "NetScaler";
                    break;
                case eIncidentType.AvdHostPoolStress:
                    header = "AVD Host Pool";
                    break;
                case eIncidentType.AvdWorkspaceStress:
                    header = "AVD Workspace";
                    break;
                case eIncidentType.AvdApplicationGroupStress:
                    header = "AVD Application Group";
                    break;
                case eIncidentType.GpuStress:
                    header = "GPU";
                    break;
                case eIncidentType.VGpuStress:
                    header = "vGPU";
                    break;
                default:
                    header = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(header))
                header += " ";

            return header + record.GetRecordDisplayName();
        }

        /// <summary>
        /// Serializes the notification body as a DataSet XML document. A "BaseProperties" table of
        /// key/value/type rows holds the viewer-visible incident columns. For stress incidents with
        /// counters, a "Counters" table is added as well. Any failure is rethrown wrapped, so
        /// GetServerActions stops for this incident.
        /// </summary>
        private string BuildPushNotificationsObject()
        {
            //--------------------
            //•	Push Notification Title  - The trigger name
            //•	Push Notification Text  - Append the organisation name, trigger name, and all paramters in the email body of the email email that are relevant for this trigger type.
            //-------------------

            try
            {
                var advTriggersTemplateType = Trigger.ConfigElement.AdvancedTriggerSettings != null;

                IncidentsTableDescriptor incidentDescriptor = IncidentsSchema.Current.GetTableDescriptor(IncidentType);

                // Create new DataSet 
                DataSet ds = new DataSet("Notifications");

                // Create DataTable
                DataTable currentTable = new DataTable("BaseProperties");

                // Define DataColumn
                DataColumn column = currentTable.Columns.Add("Key", typeof(string));
                DataColumn columnValue = currentTable.Columns.Add("Value", typeof(string));
                DataColumn valueType = currentTable.Columns.Add("ColType", typeof(int));

                // Add DataTable to DataSet.
                ds.Tables.Add(currentTable);

                // For advanced triggers the severity row is written first and with a fixed value.
                // The column loop below skips CategoryId so that it does not appear twice.
                if (advTriggersTemplateType)
                {
                    if (incidentDescriptor.Columns.ContainsKey("CategoryId"))
                    {
                        var property = incidentDescriptor.Columns["CategoryId"];
                        if (property.IsInViewer)
                        {
                            if (property.Repository != null)
                            {
                                object recordValue = null;
                                var columnName = (property.Repository == null ? property.Name : property.Repository.ColumnHeader);
                                DataRow row = currentTable.NewRow();
                                var type = 0;
                                // The value is always the viewer enum for Critical, whatever
                                // CategoryId the incident carried, and the row is typed as
                                // integer.
                                recordValue = Enum.ToObject(property.ViewerType, Convert.ToInt32(eRecordSeverityLevel.Critical));
                                type = (int)PushNotificationConstants.eColType.eInteger;
                                row["Value"] = recordValue;
                                row["ColType"] = type;
                                row["Key"] = columnName;
                                currentTable.Rows.Add(row);
                            }
                        }
                    }
                }

                // Only columns shown in the viewer and backed by a repository become rows. The key
                // is the repository column header, not the schema name.
                foreach (var item in incidentDescriptor.Columns)
                {
                    if (!item.Value.IsInViewer || item.Value.Repository == null)
                        continue;

                    object recordValue = null;
                    var columnName = (item.Value.Repository == null ? item.Value.Name : item.Value.Repository.ColumnHeader);
                    DataRow row = currentTable.NewRow();
                    var type = 0;
                    if (advTriggersTemplateType)
                    {
                        if (item.Key == "CategoryId")
                        {
                            continue;
                        }
                    }

                    if (recordValue == null)
                    {
                        recordValue = GetIncidentProperty(IncidentType, item.Value, out type);
                    }

                    // Columns whose value resolves to null or DBNull, including those whose lookup
                    // failed, are left out of the table rather than sent empty.
                    if (recordValue == null || recordValue == DBNull.Value)
                        continue;

                    row["Value"] = recordValue;
                    row["ColType"] = type;
                    row["Key"] = columnName;
                    currentTable.Rows.Add(row);
                }

                // Counter rows are added only for incident types the schema treats as stress
                // incidents. Without a "Counters" entry no Counters table is created.
                switch (IncidentsSchema.IsStressIncident(IncidentType))
                {
                    case true:

                        if (!AdditionalProperties.TryGetValue("Counters", out object counters))
                            break;

                        DataTable counterTable = new DataTable("Counters");

                        // Define DataColumn
                        DataColumn colCounterName = counterTable.Columns.Add("CounterName", typeof(string));
                        DataColumn colCounterValue = counterTable.Columns.Add("CounterValue", typeof(double));
                        DataColumn colFormatedValue = counterTable.Columns.Add("FormatedValue", typeof(string));
                        DataColumn colCrossTimestamp = counterTable.Columns.Add("CrossTimestamp", typeof(DateTime));
                        DataColumn colCurrentCounterWeightPercent = counterTable.Columns.Add("CurrentCounterWeightPercent", typeof(double));
                        DataColumn colTotalWeight = counterTable.Columns.Add("TotalWeight", typeof(int));
                        DataColumn colCurrentCounterWeight = counterTable.Columns.Add("CurrentCounterWeight", typeof(int));

                        // Add DataTable to DataSet.
                        ds.Tables.Add(counterTable);

                        if (advTriggersTemplateType)
                        {
                            if (!(counters is Dictionary<string, AdvancedTriggersCounterInfo> advancedCountersDict))
                                break;

                            foreach (var cc in advancedCountersDict.Values)
                            {
                                // Advanced counters have no weights. Each row gets fixed numbers:
                                // weight percent 33, total weight 3, own weight 1 and counter
                                // value 0, with the after-value as the formatted text.
                                double currentCounterWeightPercent = 33;
                                DataRow dataRowCounter = CreateStressedCountersRow(counterTable, cc.CounterName, 0, cc.ValueAfter, cc.DateTimeOfChange, 3, 1, currentCounterWeightPercent);
                                counterTable.Rows.Add(dataRowCounter);
                            }
                        }
                        else
                        {
                            if (!(counters is Dictionary<string, StressedCounterInfo> stressedCounters))
                                break;

                            foreach (var cc in stressedCounters.Values)
                            {
                                // Share of this counter in the total weight. Load 1 of total 3
                                // gives 1*100/3 = 33.33. The product is cast to double before
                                // dividing, so a total of 0 gives Infinity (or NaN for load 0)
                                // instead of an exception.
                                var currentCounterWeightPercent = (double)(cc.LoadValue * 100) / cc.TotalWeight;
                                DataRow dataRowCounter = CreateStressedCountersRow(counterTable, cc.CounterDescription, cc.dValue, cc.CurrentValue, cc.CrossTimestamp, cc.TotalWeight, cc.LoadValue, currentCounterWeightPercent);
                                counterTable.Rows.Add(dataRowCounter);
                            }
                        }
                        break;

                    default:
                        break;
                }

                using (StringWriter writer = new StringWriter())
                {
                    // WriteSchema embeds the inline XSD, so a reader can rebuild both tables with
                    // their column types.
                    ds.WriteXml(writer, XmlWriteMode.WriteSchema);
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during build push notification object.", ex);
            }
        }

        /// <summary>
        /// Creates, but does not add, a row for the counters table. The caller adds it. Only the
        /// weight-percent assignment is guarded; if it fails the error is logged and that cell
        /// stays DBNull.
        /// </summary>
        private DataRow CreateStressedCountersRow(DataTable counterTable, string counterDescription, double dValue,
                                                  string currentValue, DateTime crossTimestamp, int totalWeight, int loadValue,
                                                  double currentCounterWeightPercent)
        {
            DataRow dataRowCounter = counterTable.NewRow();

            dataRowCounter["CounterName"] = counterDescription;
            dataRowCounter["CounterValue"] = dValue;
            dataRowCounter["FormatedValue"] = currentValue;
            dataRowCounter["CrossTimestamp"] = crossTimestamp;
            dataRowCounter["TotalWeight"] = totalWeight;
            dataRowCounter["CurrentCounterWeight"] = loadValue;

            try
            {
                dataRowCounter["CurrentCounterWeightPercent"] = currentCounterWeightPercent;
            }
            catch (Exception ex)
            {
                log.Error("Error during calculate CurrentCounterWeightPercent.", ex);
            }

            return dataRowCounter;
        }

        /// <summary>
        /// Resolves one column's display value for the push payload. It takes the writer's raw
        /// value, applies per-column formatting, and tags the value's type (integer, date-time or
        /// time span, otherwise 0). The result is returned as an invariant-culture string. On any
        /// exception it logs and returns null, so the caller drops the row.
        /// </summary>
        private object GetIncidentProperty(eIncidentType incidentType, IncidentPropertyDescriptor propertyDescriptor, out int columnTypeDescriptor)
        {
            columnTypeDescriptor = 0;

            try
            {
                var propertyWriter = (IIncidentPropertyWriter)IncidentsSchema.GetIncidentProvider(propertyDescriptor.WriterProviderName, typeof(IIncidentPropertyWriter));

                var incidentEventArg = new ZalriVioIncidentEventArg(this)
                {
                    Property = propertyDescriptor
                };

                object value = null;
                if (propertyWriter != null)
                {
                    // If the column's provider is not found, value stays null. Only the name-based
                    // cases below can still produce something.
                    value = propertyWriter.GetIncidentPropertyValueRaw(incidentEventArg);
                }

                switch (propertyDescriptor.Name)
                {
                    case "DatastoreCapacity":
                    case "DSHACapacity":
                    case "DiskCapacity":
                    case "InstalledMemory":
                    case "TotalMemoryInstalled":
                    case "LogicalDiskCapacity":
                    {
                        // Capacity and memory columns are converted to float and reformatted as a
                        // memory size string. Because the result is a string, the column type
                        // stays 0.
                        value = MemorySize.ToMemoryFormat(Convert.ToSingle(value));
                        break;
                    }
                    case "FullMessage":
                        {
                            // The full message is rebuilt from two other columns of the same
                            // incident type. The raw message comes from "RowMessage" via the
                            // default provider, and the serialized parameters from "MessageParams"
                            // via the encrypt/decrypt provider. Both are passed to the event-log
                            // message builder.
                            var propertyWriterCC = (IIncidentPropertyWriter)IncidentsSchema.GetIncidentProvider("DefaultProvider", typeof(IIncidentPropertyWriter));

                            var incidentEventArgCC = new ZalriVioIncidentEventArg(this)
                            {
                                Property = IncidentsSchema.Current.GetCulumnDescriptor(incidentType, "RowMessage")
                            };

                            var messageValue = propertyWriterCC.GetIncidentPropertyValueRaw(incidentEventArgCC) as string;

                            var propertyWriterEncryptDecrypt = (IIncidentPropertyWriter)IncidentsSchema.GetIncidentProvider("EncryptDecryptProvider", typeof(IIncidentPropertyWriter));

                            var incidentEventArg1 = new ZalriVioIncidentEventArg(this)
                            {
                                Property = IncidentsSchema.Current.GetCulumnDescriptor(incidentType, "MessageParams")
                            };
                            var serializedParams = propertyWriterEncryptDecrypt.GetIncidentPropertyValueRaw(incidentEventArg1) as string;
                            value = CalnoRix.General.sxEventLogStripper.BuildEvnetLogMessageEx(serializedParams, messageValue);
                            break;
                        }
                    case "TriggerName":
                        {
                            value = Trigger.TriggerName;
                            break;
                        }

                    case "FolderName":
                        {
                            // The folder and computer names are looked up from ids stored by
                            // GetIncidentInfo, so these cases need that call to have run.
                            value = IncidentFolderNamePropertyReader.GetFolderNameFromFolderId((Guid)IncidentsProperties["FolderId"], AlertsFactory.Current.ConsoleEngine);
                            break;
                        }

                    case "ComputerName":
                        {
                            value = IncidentComputerNamePropertyReader.GetComputerNameFromGuid((Guid)IncidentsProperties["ComputerId"], AlertsFactory.Current.ConsoleEngine);
                            break;
                        }

                    // Accepts three raw shapes. An int is read as seconds (3600 becomes a one-hour
                    // span), a TimeSpan is used as is, and a DateTime is read as a start time
                    // measured against now. Any other type clears the value so the row is skipped.
                    case "UptimeGroup":
                        {
                            if (value != null)
                            {
                                TimeSpan span = new TimeSpan();
                                if (value is int)
                                {
                                    span = TimeSpan.FromSeconds((int)value);
                                }
                                else if (value is TimeSpan)
                                {
                                    span = (TimeSpan)value;
                                }
                                else if (value is DateTime)
                                {
                                    span = DateTime.Now.Subtract((DateTime)value);
                                }
                                else
                                {
                                    value = null;
                                    break;
                                }
                                value = new UptimeObject(span).ToString();
                            }
                            break;
                        }
                    case "SessionCountGroup":
                        {
                            // A null raw value converts to 0 sessions before being grouped.
                            value = new SessionsCountGroupObject(Convert.ToInt32(value)).ToString();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                // Type tags are chosen from the value after the per-column conversion. Strings
                // produced above keep tag 0.
                if (value != null)
                {
                    var type = value.GetType();
                    if (type == typeof(int))
                    {
                        columnTypeDescriptor = (int)PushNotificationConstants.eColType.eInteger;
                    }
                    else if ((type == typeof(DateTime)) || (type == typeof(SqlDateTime)))
                    {
                        value = Utils.GetDateIfNotNull((DateTime)value);
                        columnTypeDescriptor = (int)PushNotificationConstants.eColType.eDateTime;
                    }
                    else if (type == typeof(TimeSpan))
                    {
                        columnTypeDescriptor = (int)PushNotificationConstants.eColType.eTimeSpan;
                    }
                }

                // DBNull is returned unchanged so that the caller can recognise and skip it.
                if ((value != null) && (value != DBNull.Value))
                {
                    value = Convert.ToString(value, CultureInfo.InvariantCulture);
                }

                return value;
            }
            catch (Exception ex)
            {
                log.Error("Error during get incident property value.", ex);
                return null;
            }
        }

        /// <summary>
        /// Both entries are written into the caller's dictionary. The subject is rendered before
        /// the body.
        /// </summary>
        private void BuildEmailMessage(string emailMessageGuid, Dictionary<string, string> parameters, bool addObjectName, bool addTriggerName)
        {
            parameters["Subject"] = GetCurrentSubject(addObjectName, addTriggerName, emailMessageGuid);
            parameters["Message"] = GetEmailBody(emailMessageGuid, false);
        }

        /// <summary>
        /// Renders the body from the stored template with this id. It falls back to the built-in
        /// plain message when there is no console engine, no template, or an exception during
        /// rendering. The flag is forwarded to GetEmailBodyFallback as its plainText argument.
        /// </summary>
        private string GetEmailBody(string emailMessageGuid, bool resolveHtmlExtraElements)
        {
            try
            {
                var consoleEngine = AlertsFactory.Current.ConsoleEngine;
                if (consoleEngine == null) return GetEmailBodyFallback(resolveHtmlExtraElements);

                var template = consoleEngine.EmailTemplateManager?.GetTemplateById(emailMessageGuid);
                if (template == null)
                {
                    return GetEmailBodyFallback(resolveHtmlExtraElements);
                }

                return BuildEmailBody(template, resolveHtmlExtraElements);
            }
            catch (Exception ex)
            {
                log.Error("Error in create message content for email. Fallback to default", ex);
                return GetEmailBodyFallback(resolveHtmlExtraElements);
            }
        }

        /// <summary>
        /// Counters are expanded first, then metadata variables. The order lets the counter pass
        /// replace the whole ListOfColumns placeholder before metadata tokens inside the rest of
        /// the body are resolved.
        /// </summary>
        private string BuildEmailBody(TemplateModel template, bool resolveHtmlExtraElements)
        {
            var renderer = new TemplateRenderer(template.Body);

            UpdateVariablesInTemplate(renderer, resolveHtmlExtraElements);
            renderer.UpdateVariablesInTemplate(metedateTypeValueMapper, resolveHtmlExtraElements, false);

            // When the placeholder survived (non-stress types, no counters, or no match), its
            // wrapper text is stripped and the inner text stays. Every `")` in the body is removed
            // by the second Replace, not only the wrapper's.
            if (renderer.ToString().Contains("ListOfColumns"))
            {
                renderer.Replace("$(ListOfColumns:\"", string.Empty).Replace("\")", string.Empty);
            }
            
            // Templates other than the default get a tab and a space appended to the rendered
            // text.
            if (!template.IsDefault)
            {
                renderer.Append("\t ");
            }

            return renderer.Render();
        }

        /// <summary>
        /// Expands the repeating counter section of a template. The text inside
        /// `$(ListOfColumns:"...")` is copied once per counter with that counter's values, and the
        /// copies replace the whole placeholder. Incident types outside the stress list only get a
        /// plain substitution from the counter map.
        /// </summary>
        private void UpdateVariablesInTemplate(TemplateRenderer renderer, bool resolveHtmlExtraElements, bool isParamsToJSon = false)
        {
            // For non-stress types there is no per-counter expansion. Counter tokens take whatever
            // the counter map already holds.
            if (!IsStressIncidentForTemplates())
            {
                renderer.UpdateVariablesInTemplate(countersTypeValueMapper, false, false);
                return;
            }

            // The group captures everything between `$(ListOfColumns:"` and the closing `")`,
            // excluding `]`. For example `$(ListOfColumns:"$(Column) =
            // $(ColumnCrossedThreshold)")` captures `$(Column) = $(ColumnCrossedThreshold)`. The
            // match is greedy, so it runs to the last `")` it can reach.
            var matches = renderer.Match(@"\$\(ListOfColumns:""([^]]+)\""\)");

            if (matches == null || !matches.Success ||  matches.Groups == null ||  matches.Groups.Count == 0)
                return;

            var listOfColumnsValue = matches.Groups[1].Value;

            // get inside counter variables list
           var innerMatches = System.Text.RegularExpressions.Regex.Matches(listOfColumnsValue, @"\$\((.*?)\)");

            if (innerMatches == null || innerMatches.Count == 0)
                return;

            // The complex-trigger flag picks the advanced or standard counter format. An empty
            // result means there are no counters, or they are stored in the other dictionary type.
            string countersString = GetCountersString(Trigger.IsComplexTrigger, listOfColumnsValue, innerMatches, resolveHtmlExtraElements, isParamsToJSon);

            if (!string.IsNullOrEmpty(countersString))
            {
                renderer.Replace(matches.Groups[0].Value, countersString);
            }
            else
            {
                // With no counters the placeholder is removed only for scheduled incidents. For
                // other types it stays, and BuildEmailBody later unwraps it.
                RemoveCounterSectionFromTemplate(renderer, matches);
            }
        }

        

        /// <summary>
        /// Deletes the whole placeholder and the fixed columns title for scheduled incidents only.
        /// Errors are logged and do not stop rendering.
        /// </summary>
        private void RemoveCounterSectionFromTemplate(TemplateRenderer renderer, System.Text.RegularExpressions.Match matchs)
        {
            try
            {

                if (IncidentType != eIncidentType.Scheduled)
                    return;


                // Remove column stems from the counters section
                renderer.Replace(matchs.Groups[0].Value, string.Empty);

                // Remove column title
                RemoveCounterTitleFromTemplate(renderer);

            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error in RemoveCounterSectionFromTemplate - error ={0}", ex));
            };
        }

        /// <summary>
        /// Searches the rendered text for the title constant and removes the first matched text
        /// wherever it occurs. If the title is absent the text is unchanged.
        /// </summary>
        private void RemoveCounterTitleFromTemplate(TemplateRenderer renderer)
        {
            try
            {
                // Remove the title
                var matchs = renderer.Match(cColumsInvolvedMsgTitle);

                if (matchs != null && matchs.Success && matchs.Groups != null && matchs.Groups.Count != 0)
                {
                    renderer.Replace(matchs.Groups[0].Value, string.Empty);

                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error in RemoveCounterTitleFromTemplate - error ={0}", ex));
            };

        }

        /// <summary>
        /// Returns "" when AdditionalProperties holds no "Counters" entry. Otherwise it delegates
        /// by trigger kind, passing the repeating text and its inner variable matches.
        /// </summary>
        private string GetCountersString(bool isComplexTrigger, string counterrepeatingData, System.Text.RegularExpressions.MatchCollection innerMatches, bool resolveHtmlExtraElements, bool isParamsToJSon = false)
        {
            if (AdditionalProperties.TryGetValue("Counters", out object counters))
            {

                if (isComplexTrigger)
                {

                    return GetAdvCountersString(counterrepeatingData, innerMatches, counters, resolveHtmlExtraElements, isParamsToJSon);
                }

                return GetStandardCountesString(counterrepeatingData, innerMatches, counters, resolveHtmlExtraElements, isParamsToJSon);
            }

            return string.Empty;
        }

        /// <summary>
        /// For each standard counter it loads the counter map with that counter's values and fills
        /// a fresh copy of the repeating text. Each filled copy is appended as its own line. In
        /// JSON mode line breaks are stripped, and trailing whitespace, including the last newline,
        /// is trimmed.
        /// </summary>
        private string GetStandardCountesString(string counterrepeatingData, System.Text.RegularExpressions.MatchCollection innerMatches, object counters, bool resolveHtmlExtraElements, bool isParamsToJSon = false)
        {
            if (!(counters is Dictionary<string, StressedCounterInfo> stressCounters))
                return string.Empty;

            if (stressCounters.Count == 0)
                return string.Empty;

            var result = new StringBuilder();


            foreach (var counter in stressCounters.Values)
            {

                // A new builder per counter keeps one counter's substitutions from affecting the
                // next copy.
                StringBuilder itr = new StringBuilder(counterrepeatingData);

                // Must run before FillInValueList, because the fill reads the shared counter map.
                // Keys this method does not set keep earlier values.
                GenericFillStandardCounterValues(counter);

                FillInValueList(innerMatches, result, itr, resolveHtmlExtraElements, isParamsToJSon);

            }

            // Remove pad end from stressCounterTable - 
            // alignment with unified behaviour vs advanced counter
            var unifiedResult = result.ToString();

            if (isParamsToJSon)
            {
                unifiedResult = unifiedResult.Replace("\r", "").Replace("\n", "");
            }
                

            // TrimEnd removes the final line break added by AppendLine. Two counters give
            // "line1\r\nline2" with no trailing newline.
            return unifiedResult.TrimEnd();
        }

        /// <summary>
        /// Same expansion as the standard version, using advanced counter values. After each
        /// counter, text of the form "Value changed from X to " is rewritten as "Value is " when
        /// the before and after values are equal.
        /// </summary>
        private string GetAdvCountersString(string counterrepeatingData, System.Text.RegularExpressions.MatchCollection innerMatches, object counters, bool resolveHtmlExtraElements, bool isParamsToJSon = false)
        {
            if (!(counters is Dictionary<string, AdvancedTriggersCounterInfo> advCounters))
                return string.Empty;

            if (advCounters.Count == 0)
                return string.Empty;

            var result = new StringBuilder();


            foreach (var counter in advCounters.Values)
            {

                StringBuilder itr = new StringBuilder(counterrepeatingData);

                GenericFillAdvancedCounterValues(counter);

                FillInValueList(innerMatches, result, itr, resolveHtmlExtraElements, isParamsToJSon);


                // String.Equals here is ordinal and case-sensitive, so "up" and "Up" count as a
                // change. The replacement runs on the accumulated result, and only wording that
                // exactly matches the template's text is affected.
                if (counter.ValueBefore.Equals(counter.ValueAfter))
                {
                    result.Replace($"Value changed from {counter.ValueAfter} to ",
                        $"Value is ");
                }



            }

            // Remove pad end from advCounterTable - 
            // alignment with unified behaviour vs stresscounter
            var unifiedResult = result.ToString();

            if (isParamsToJSon)
            {
                unifiedResult = unifiedResult.Replace("\r", "").Replace("\n", "");
            }
            return unifiedResult.TrimEnd();
        }
        /// <summary>
        /// Replace the variables and assign it back to Stringbuilder - assuming the StringBuilder has the $(Column) variable
        /// </summary>
        /// <param name="innerMatches"></param>
        /// <param name="result"></param>
        private void FillInValueList(System.Text.RegularExpressions.MatchCollection innerMatches, StringBuilder result, StringBuilder itr, bool resolveHtmlExtraElements, bool isParamsToJSon = false)
        {
            // Replaces each inner `$(Name)` in the counter's copy with the value stored under its
            // lowercase form, then appends the copy as a line. Tokens with no map entry are left
            // as written.
            for (int i = 0; i < innerMatches.Count; i++)
            {
                var standardRegexMatchValue = innerMatches[i];

                var variableName = standardRegexMatchValue.Groups[0].Value;

                if (!standardRegexMatchValue.Success)
                    continue;


                // Only the lookup is lowercased. Replace uses the original spelling, so
                // "$(Column)" is found under "$(column)" and then replaced with its exact casing.
                var variableNameLowerCase = variableName.ToLower();

                if (!countersTypeValueMapper.TryGetValue(variableNameLowerCase, out var replacedValue))
                    continue;

                if (isParamsToJSon)
                {
                    // JSON mode escapes quotes, backslashes and control characters so the value
                    // can sit inside a JSON string literal.
                    replacedValue = HttpUtility.JavaScriptStringEncode(replacedValue);
                }
                // Only the column name is passed through GetMonikerPropertyString, which receives
                // the html flag. All other counter values are inserted as is.
                var compareResult = variableNameLowerCase.CompareTo("$(column)");

                // In case we need to add the tag to the column - for columnName with is a standard forum - this will prevail the expeted result
                if (compareResult == 0)
                {
                    itr.Replace(variableName, AlertsFactory.GetMonikerPropertyString(replacedValue, resolveHtmlExtraElements));
                    continue;
                }

                // Otherwise shove it in its place
                itr.Replace(variableName, replacedValue);
            }

            result.AppendLine(itr.ToString());
        }


        /// <summary>
        /// Overwrites the per-counter keys of the shared map for a standard counter. It does not
        /// touch $(columnvaluebefore) or $(columnvalueafter), which keep whatever was there before.
        /// </summary>
        private void GenericFillStandardCounterValues(StressedCounterInfo counter)
        {
            countersTypeValueMapper["$(column)"] = counter.CounterDescription;
            countersTypeValueMapper["$(columnseveritylevel)"] = counter.SeverityType.ToString();
            countersTypeValueMapper["$(columncrossedthreshold)"] = counter.CrossedValue.ToString();
            countersTypeValueMapper["$(columntimestamp)"] = counter.CrossTimestamp.ToString();
            countersTypeValueMapper["$(columnutctimestamp)"] = counter.CrossTimestamp.ToUniversalTime().ToString();


        }

        /// <summary>
        /// Per-counter keys for an advanced counter. The threshold text is stored as given, and the
        /// timestamps use the default DateTime format.
        /// </summary>
        private void GenericFillAdvancedCounterValues(AdvancedTriggersCounterInfo counter)
        {
            countersTypeValueMapper["$(column)"] = counter.CounterName;
            countersTypeValueMapper["$(columnvalueafter)"] = counter.ValueAfter;
            countersTypeValueMapper["$(columnvaluebefore)"] = counter.ValueBefore;
            countersTypeValueMapper["$(columncrossedthreshold)"] = counter.ThresholdCrossed;
            countersTypeValueMapper["$(columntimestamp)"] = counter.DateTimeOfChange.ToString();
            countersTypeValueMapper["$(columnutctimestamp)"] = counter.DateTimeOfChange.ToUniversalTime().ToString();

        }

        /// <summary>
        /// Projection used by GetStandardCounterAndLegacyTriggersCounters through the Select method
        /// group.
        /// </summary>
        private ColumsCounter GetCounterRelatedParameters(StressedCounterInfo counter)
        {

            return new ColumsCounter()
            {
                Column = counter.CounterDescription,
                ColumnSeverityLevel = counter.SeverityType.ToString(),
                ColumnCrossedThreshold = counter.CrossedValue.ToString(),
                ColumnTimestamp = counter.CrossTimestamp,
                ColumnUTCTimestamp = counter.CrossTimestamp.ToUniversalTime()
            };
        }

        private ColumsCounter GetCounterRelatedParameters(AdvancedTriggersCounterInfo counter)
        {

            return new ColumsCounter()
            {
                Column = counter.CounterName,
                ColumnValueAfter = counter.ValueAfter,
                ColumnValueBefore = counter.ValueBefore,
                ColumnCrossedThreshold = counter.ThresholdCrossed,
                ColumnTimestamp = counter.DateTimeOfChange,
                ColumnUTCTimestamp = counter.DateTimeOfChange
            };
        }


        /// <summary>
        /// Decides which incident types get per-counter template expansion. SCHEDULED_REPORT and
        /// Scheduled are included. AVD_HOST_CONNECT, GpuStress and VGpuStress are not listed, so
        /// those types take the non-stress branch of UpdateVariablesInTemplate.
        /// </summary>
        private bool IsStressIncidentForTemplates()
        {
            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.SCHEDULED_REPORT:
                case eIncidentType.Scheduled:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                    return true;
                default:
                    return false;
            }
        }





        /// <summary>
        /// Built-in message used when no template is available. Counter-based types share one
        /// builder, each event-style type has its own, and scheduled snapshots and any unlisted
        /// type give an empty body. The flag is passed to every builder as plainText.
        /// </summary>
        private string GetEmailBodyFallback(bool plainText)
        {

            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.Scheduled:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_HOST_CONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                case eIncidentType.GpuStress:
                case eIncidentType.VGpuStress:

                    return GetCounterBasedIncidentMessageImp(plainText);
                case eIncidentType.EventEntryRecieved:
                    return GetWindowsEventIncidentMessageImp(plainText);
                case eIncidentType.ProcessStarted:
                    return GetProcessStartedIncidentMessageImp(plainText);
                case eIncidentType.ProcessExited:
                    return GetProcessTerminatedIncidentMessageImp(plainText);
                case eIncidentType.UserLoggedOn:
                    return GetUserLogOnIncidentMessageImp(plainText);
                case eIncidentType.UserLoggedOff:
                    return GetUserLogOffIncidentMessageImp(plainText);
                case eIncidentType.SessionStateChanged:
                    return GetSessionStateChangedIncidentMessageImp(plainText);
                case eIncidentType.ComputerDown:
                    return GetMachineDownIncidentMessageImp(plainText);
                case eIncidentType.ScheduledSnapshot:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Machine-down fallback body. When the record is not a machine record, it stops after the
        /// organization and trigger lines, so the reason and timestamp lines are left out.
        /// </summary>
        private string GetMachineDownIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("One of your managed machines has disconnected from monitoring.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var machineRecord = Record as paMachineRecord;

            if (machineRecord == null)
                return stp.ToString();

            stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(machineRecord.sName, plainText)));
            if (AdditionalProperties.TryGetValue("Action", out object property))
            {
                stp.AppendLine(string.Format("\tDisconnect Reason:  {0}", GetComputerReasonDownToString((eComputerDownFlags)Convert.ToInt32(property))));
            }


            stp.AppendLine(GetIncdinetTimestampPropertyText());


            return stp.ToString();
        }

        /// <summary>
        /// For example, with an offset of +2 it gives "\tIncident timestamp (UTC +2 &lt;standard
        /// name&gt;): " followed by TimeNow in the current culture. The offset uses today's rules,
        /// including daylight saving, while the name is always the standard one.
        /// </summary>
        private string GetIncdinetTimestampPropertyText()
        {
            return String.Format("\tIncident timestamp (UTC {0} {1}): {2}", GetTimeZoneSign(), TimeZone.CurrentTimeZone.StandardName, TimeNow);
        }

        /// <summary>
        /// Uses only the whole-hour part of the current offset. +2:00 gives "+2", -5:00 gives "-5"
        /// (the minus comes from ToString), 0 gives "0", and +5:30 gives "+5".
        /// </summary>
        private string GetTimeZoneSign()
        {
            var utcOffsetHours = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours;
            var timeZoneSign = utcOffsetHours.ToString();
            if (utcOffsetHours > 0)
            {
                timeZoneSign = "+" + timeZoneSign;
            }

            return timeZoneSign;
        }
        /// <summary>
        /// Any value other than the four listed codes yields an empty string. Callers then show
        /// empty parentheses or an empty reason.
        /// </summary>
        private string GetComputerReasonDownToString(eComputerDownFlags computerDownFlags)
        {
            switch (computerDownFlags)
            {
                case eComputerDownFlags.AgentGoingDown:
                    return "ZalriVio Agent service stopped.";
                case eComputerDownFlags.MachineShutingDown:
                    return "Machine shut down gracefully.";
                case eComputerDownFlags.ConnectionDissmised:
                    return "ZalriVio Agent unreachable.";
                case eComputerDownFlags.LinuxConnectionDissmised:
                    return "Managed machine unreachable.";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Session-state fallback body. It works for both session record shapes. Other records get
        /// only the header lines. The user name comes from GetAccountNamePastOrPresent, and
        /// before/after state lines appear only for the keys present in AdditionalProperties.
        /// </summary>
        private string GetSessionStateChangedIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A user session state has changed on one of your managed machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var sessionRecord = Record as paSessionRecord;
            paXDSessionRecord xdSessionRecord = null;

            // The XenDesktop shape is tried only when the record is not a regular session record,
            // so exactly one of the two variables can be non-null.
            if (sessionRecord == null)
            {
                xdSessionRecord = Record as paXDSessionRecord;
            }

            if ((sessionRecord == null) && (xdSessionRecord == null))
                return stp.ToString();

            if (sessionRecord != null)
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.GetAccountNamePastOrPresent(), plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", sessionRecord.oData.iSessionID));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sServerName, plainText)));
            }
            else if (xdSessionRecord != null)
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.GetAccountNamePastOrPresent(), plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", AlertsFactory.GetMonikerPropertyString(Convert.ToString(xdSessionRecord.iSessionID), plainText)));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sServerName, plainText)));
            }

            if (AdditionalProperties.TryGetValue("FromState", out object FromState))
            {
                stp.AppendLine(string.Format("\tSession state before change: {0}", (e_SessionState)Convert.ToInt32(FromState)).ToString());
            }

            if (AdditionalProperties.TryGetValue("ToState", out object ToState))
            {
                stp.AppendLine(string.Format("\tSession state after change: {0}", (e_SessionState)Convert.ToInt32(ToState)).ToString());
            }

            if (sessionRecord != null)
            {
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sApplication, plainText)));
                stp.AppendLine(string.Format("\tSession start time: {0}", sessionRecord.oData.dtLoginTime));

                // Extra lines are added only when the record defines these properties. The header
                // text comes from each property's schema metadata.
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "UserLogonServer", plainText);
            }
            else if (xdSessionRecord != null)
            {
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sApplication, plainText)));
                stp.AppendLine(string.Format("\tSession start time: {0}", xdSessionRecord.dtLoginTime));

                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "UserLogonServer", plainText);
            }

            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }
        /// <summary>
        /// Logon fallback body. The user name is the session's current user name, unlike the logoff
        /// and state-change bodies, and no session start time line is written.
        /// </summary>
        private string GetUserLogOnIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A user logged on to one of your managed machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var sessionRecord = Record as paSessionRecord;

            paXDSessionRecord xdSessionRecord = null;

            if (sessionRecord == null)
            {
                xdSessionRecord = Record as paXDSessionRecord;
            }

            if ((sessionRecord == null) && (xdSessionRecord == null))
                return stp.ToString();

            if (sessionRecord != null)
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sUserName, plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", sessionRecord.oData.iSessionID));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sServerName, plainText)));
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sApplication, plainText)));

                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "UserLogonServer", plainText);
            }
            else
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sUserName, plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", xdSessionRecord.iSessionID));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sServerName, plainText)));
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sApplication, plainText)));
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "UserLogonServer", plainText);
            }

            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }
        /// <summary>
        /// Logoff fallback body, with the same layout as logon plus the session start time. The
        /// user name comes from GetAccountNamePastOrPresent, which still gives a name after the
        /// session has ended.
        /// </summary>
        private string GetUserLogOffIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A user logged off from one of your managed machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var sessionRecord = Record as paSessionRecord;
            paXDSessionRecord xdSessionRecord = null;

            if (sessionRecord == null)
            {
                xdSessionRecord = Record as paXDSessionRecord;
            }

            if ((sessionRecord == null) && (xdSessionRecord == null))
                return stp.ToString();

            if (sessionRecord != null)
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.GetAccountNamePastOrPresent(), plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", sessionRecord.oData.iSessionID));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sServerName, plainText)));
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(sessionRecord.oData.sApplication, plainText)));
                stp.AppendLine(string.Format("\tSession start time: {0}", sessionRecord.oData.dtLoginTime));

                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "UserLogonServer", plainText);
            }
            else
            {
                stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.GetAccountNamePastOrPresent(), plainText)));
                stp.AppendLine(string.Format("\tSession name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sSessionName, plainText)));
                stp.AppendLine(string.Format("\tSession ID: {0}", xdSessionRecord.iSessionID));
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sServerName, plainText)));
                stp.AppendLine(string.Format("\tClient name:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sClientName, plainText)));
                stp.AppendLine(string.Format("\tClient IP:  {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.oClientIP, plainText)));
                stp.AppendLine(string.Format("\tInitial program: {0}", AlertsFactory.GetMonikerPropertyString(xdSessionRecord.sApplication, plainText)));
                stp.AppendLine(string.Format("\tSession start time: {0}", xdSessionRecord.dtLoginTime));

                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "UserLogonServer", plainText);
            }


            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }
        /// <summary>
        /// Process-exit fallback body. It is the same as process start plus the exit code, and ends
        /// after the header lines when the record is not a process record.
        /// </summary>
        private string GetProcessTerminatedIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A process was terminated on one of your managed machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var processRecord = Record as paProcessRecord;

            if (processRecord == null)
                return stp.ToString();

            stp.AppendLine(string.Format("\tProcess name: {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sName, plainText)));
            stp.AppendLine(string.Format("\tProcess ID: {0}", processRecord.oData.iPID));
            stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sAccount, plainText)));
            stp.AppendLine(string.Format("\tSession ID: {0}", processRecord.oData.iSessionID));
            stp.AppendLine(string.Format("\tMachine name:  {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sServerName, plainText)));
            stp.AppendLine(string.Format("\tExit code:  {0}", processRecord.oData.iExitCode));

            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }
        /// <summary>
        /// Process-start fallback body. The user name comes from the process account field, which
        /// differs from the $(processusername) variable source.
        /// </summary>
        private string GetProcessStartedIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A process was started on one of your managed machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));

            var processRecord = Record as paProcessRecord;

            if (processRecord == null)
                return stp.ToString();

            stp.AppendLine(string.Format("\tProcess name: {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sName, plainText)));
            stp.AppendLine(string.Format("\tProcess ID: {0}", processRecord.oData.iPID));
            stp.AppendLine(string.Format("\tUser name: {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sAccount, plainText)));
            stp.AppendLine(string.Format("\tSession ID: {0}", processRecord.oData.iSessionID));
            stp.AppendLine(string.Format("\tMachine name:  {0}", AlertsFactory.GetMonikerPropertyString(processRecord.oData.sServerName, plainText)));

            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }
        /// <summary>
        /// Event fallback body. The full message is inserted without GetMonikerPropertyString
        /// wrapping, while machine, source, id and user are wrapped.
        /// </summary>
        private string GetWindowsEventIncidentMessageImp(bool plainText)
        {
            StringBuilder stp = new StringBuilder();

            stp.AppendLine("A windows event log entry was recorded on one of your monitored machines.");
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));


            var eventRecord = Record as paEventRecord;

            if (eventRecord == null)
                return stp.ToString();

            stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(eventRecord.MachineName, plainText)));
            stp.AppendLine(string.Format("\tEvent Source: {0}", AlertsFactory.GetMonikerPropertyString(eventRecord.Source, plainText)));
            stp.AppendLine(string.Format("\tEvent Type: {0}", eventRecord.EntryType.ToString()));
            stp.AppendLine(string.Format("\tEvent ID: {0}", AlertsFactory.GetMonikerPropertyString(eventRecord.EventID.ToString(), plainText)));
            stp.AppendLine(string.Format("\tUser: {0}", AlertsFactory.GetMonikerPropertyString(eventRecord.UserName, plainText)));
            stp.AppendLine(string.Format("\tFull Message: {0}", eventRecord.Message));

            stp.AppendLine(GetIncdinetTimestampPropertyText());

            return stp.ToString();
        }

        /// <summary>
        /// Builds the $(stresslevel) text. Standard triggers give the CategoryId number followed by
        /// its severity name in parentheses, such as "3 (" plus the eRecordSeverityLevel name for 3
        /// plus ")". Triggers with advanced settings give "Advanced".
        /// </summary>
        private string GetStressLevel()
        {
            var incidentProperty = new IncidentProperty();
            var advTriggersTemplateType = Trigger.ConfigElement.AdvancedTriggerSettings != null;
            if (AdditionalProperties.TryGetValue("CategoryId", out object Value))
            {
                incidentProperty.PropertyName = "CategoryId";
                incidentProperty.Value = Convert.ToInt32(Value).ToString();
            }

            if (!advTriggersTemplateType)
                return string.Format("{0} ({1})", incidentProperty.Value, (eRecordSeverityLevel)Convert.ToInt32(incidentProperty.Value));

            return "Advanced";
        }

        /// <summary>
        /// Fallback body for counter-based incidents. It writes the header, folder, machine and
        /// reporter lines, then the resource type details and stress level. After that it lists
        /// each counter in standard or advanced form and adds session properties when the record is
        /// a session.
        /// </summary>
        private string GetCounterBasedIncidentMessageImp(bool plainText)
        {
            var incidentProperty = new IncidentProperty();
            if (AdditionalProperties.TryGetValue("CategoryId", out object Value))
            {
                incidentProperty.PropertyName = "CategoryId";
                incidentProperty.Value = Convert.ToInt32(Value).ToString();
            }

            StringBuilder stp = new StringBuilder();
            // The first line and the counters header follow IsComplexTrigger. GetStressLevel
            // follows AdvancedTriggerSettings instead, so the two flags are read separately.
            var firstLine = (Trigger.IsComplexTrigger
                ? "The monitored resource has matched the conditions specified below."
                : "Your monitored resource has crossed a configured Stress Level threshold.");
            stp.AppendLine(firstLine);
            stp.AppendLine(string.Format("Organization Name: {0}", AlertsFactory.Current.ConsoleEngine.CurrentOrganization.OrganizationName));

            AddFolderMachineAndReportedByToMsg(stp, plainText);

            var objectType = ZalriVioSchema.EntityTypeToAssociatedTableName(Record.EntityType);
            stp.AppendLine(string.Format("\tTrigger name: {0}", AlertsFactory.GetMonikerPropertyString(Trigger.TriggerName, plainText)));
            stp.AppendLine(string.Format("\tResource name: {0}", AlertsFactory.GetMonikerPropertyString(Record.GetRecordDisplayName(), plainText)));
            stp.AppendLine(string.Format("\tResource type: {0}", objectType));
            // Resource type extras depend on the table name. Applications, Hosts and Datastores
            // each add their own lines.
            AddResourceMoreInfo(stp, objectType);


            var stressLevel = GetStressLevel();
            stp.AppendLine(string.Format("\tStress Level: {0}", stressLevel));
            stp.AppendLine(GetIncdinetTimestampPropertyText());

            var columnsOrCountersHeader = Trigger.IsComplexTrigger ? "\tColumns" : "\tCounters";
            stp.AppendLine($"{columnsOrCountersHeader} involved in this incident:");
            // Counters stored in the dictionary type that does not match the trigger kind are
            // skipped silently. The header line is still written.
            if (AdditionalProperties.TryGetValue("Counters", out object counters))
            {

                if (Trigger.IsComplexTrigger)
                {
                    if (counters is Dictionary<string, AdvancedTriggersCounterInfo> advCounters)
                    {
                        foreach (var cc in advCounters.Values)
                        {
                            AdvancedCounterBasedIncidentMessageImp(plainText, cc, stp);
                        }
                    }
                }
                else
                {
                    if (counters is Dictionary<string, StressedCounterInfo> stressedCounters)
                    {
                        foreach (var cc in stressedCounters.Values)
                        {
                            StressedCounterBasedIncidentMessageImp(plainText, cc, stp);
                        }
                    }
                }

            }

            // Both session shapes append the same four record properties, each only if the record
            // defines it.
            var sessionRecord = Record as paSessionRecord;

            if (sessionRecord != null)
            {
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "citrixReceiverVersion", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "sBranchName", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "UserLogonServer", plainText);
                AddRecordPropertyValueToMessageBody(stp, sessionRecord, "oClientIP", plainText);
            }
            else
            {
                var xdSessionRecord = Record as paXDSessionRecord;

                if (xdSessionRecord != null)
                {
                    AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "citrixReceiverVersion", plainText);
                    AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "sBranchName", plainText);
                    AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "UserLogonServer", plainText);
                    AddRecordPropertyValueToMessageBody(stp, xdSessionRecord, "oClientIP", plainText);
                }
            }

            return stp.ToString();
        }
        /// <summary>
        /// Writes one standard counter block, preceded by a blank line. The threshold is
        /// CrossedValue's default string form.
        /// </summary>
        private void StressedCounterBasedIncidentMessageImp(bool plainText, StressedCounterInfo cc, StringBuilder stp)
        {
            stp.AppendLine();
            stp.AppendLine(string.Format("\t\tCounter: {0}", AlertsFactory.GetMonikerPropertyString(cc.CounterDescription, plainText)));
            stp.AppendLine(string.Format("\t\tSeverity Level: {0}", cc.SeverityType.ToString()));
            stp.AppendLine(string.Format("\t\tSince: {0}", GetCounterTimestampPropertyText(cc)));
            stp.AppendLine(string.Format("\t\tThreshold crossed: {0}", cc.CrossedValue));
        }
        /// <summary>
        /// Same time-zone prefix as the incident timestamp, but it shows the moment this counter
        /// crossed its threshold.
        /// </summary>
        private string GetCounterTimestampPropertyText(StressedCounterInfo cc)
        {
            return String.Format("(UTC {0} {1}): {2}", GetTimeZoneSign(), TimeZone.CurrentTimeZone.StandardName, cc.CrossTimestamp);
        }
        /// <summary>
        /// Writes one advanced counter block. It shows a before/after line when the values differ,
        /// or a single value line when they are equal, then the change time and the threshold.
        /// </summary>
        private void AdvancedCounterBasedIncidentMessageImp(bool plainText, AdvancedTriggersCounterInfo cc, StringBuilder stp)
        {
            stp.AppendLine();
            stp.AppendLine(string.Format("\t\tColumn: {0}", cc.CounterName));

            // The comparison ignores case, so before "Up" and after "UP" print as "Value is UP".
            if (string.Compare(cc.ValueBefore, (cc.ValueAfter), true) != 0)
            {
                stp.AppendLine("\t\tValue changed from " + cc.ValueBefore +" to " + cc.ValueAfter + "");
            }
            else
            {
                stp.AppendLine("\t\tValue is " + cc.ValueAfter + "");
            }

            stp.AppendLine(string.Format("\t\tOn (UTC {0} {1}): {2}", GetTimeZoneSign(), TimeZone.CurrentTimeZone.StandardName, cc.DateTimeOfChange));

            // A threshold text that exactly equals this tab-indented sentence is written as is.
            // Any other text is prefixed with "\t\tThreshold crossed: ".
            var thresholdString = cc.ThresholdCrossed.Equals("\t\tThe column has more than one threshold.") ?
                cc.ThresholdCrossed : $"\t\tThreshold crossed: {cc.ThresholdCrossed}";

            stp.AppendLine(thresholdString);
        }

        /// <summary>
        /// The comparison uses exact table names, so any other resource type adds nothing.
        /// </summary>
        private void AddResourceMoreInfo(StringBuilder stp, string ResourceType)
        {
            if (ResourceType == "Applications")
            {
                CaseApplications(stp);
                return;
            }

            if (ResourceType == "Hosts")
            {
                CaseHosts(stp);
                return;
            }

            if (ResourceType == "Datastores")
            {
                CaseDatastores(stp);
            }
        }

        private void CaseApplications(StringBuilder stp)
        {
            AddRecordPropertyValueToMessageBody(stp, "appType", "Application type");
        }
        private void CaseHosts(StringBuilder stp)
        {
            AddRecordPropertyValueToMessageBody(stp, "ServerVendor", "Server Vendor");
            AddRecordPropertyValueToMessageBody(stp, "ServerModel", "Server Model");
            AddRecordPropertyValueToMessageBody(stp, "CPUModel", "CPU Model");
            AddRecordPropertyValueToMessageBody(stp, "HostVersion", "Hypervisor Version");
            AddRecordPropertyValueToMessageBody(stp, "NumberOfNICs", "Number of NICs");
            AddRecordPropertyValueToMessageBodyEnableDisableVariables(stp, "Hyperthreading", "Hyperthreading");
            AddRecordPropertyValueToMessageBodyEnableDisableVariables(stp, "MaintenanceMode", "Maintenance Mode");
        }

        /// <summary>
        /// Adds "\t&lt;label&gt;: Enable" or "Disable" for a numeric property; 0 gives Disable. A
        /// missing or unparsable value adds no line at all, unlike the variable version, which
        /// stores "".
        /// </summary>
        private void AddRecordPropertyValueToMessageBodyEnableDisableVariables(
            StringBuilder stp, string property, string alertPropertyString)
        {
            var recordPropertyValue = Record.GetPropertyValue(property);
            if (recordPropertyValue != null)
            {
                if (float.TryParse(recordPropertyValue.ToString(), out var iHyperthreading))
                {
                    var enableDisable = (iHyperthreading == 0) ? "Disable" : "Enable";
                    stp.AppendLine($"\t{alertPropertyString}: {enableDisable}");
                }
            }
        }
        private void CaseDatastores(StringBuilder stp)
        {
            AddRecordPropertyValueToMessageBody(stp, "Local", "Local Datastore");
        }

        /// <summary>
        /// Writes the raw property value with its label, skipping nulls. Empty strings are still
        /// written as an empty value.
        /// </summary>
        private void AddRecordPropertyValueToMessageBody(
            StringBuilder stp, string property, string alertPropertyString)
        {
            var recordPropertyValue = Record.GetPropertyValue(property);
            if (recordPropertyValue != null)
            {
                stp.AppendLine($"\t{alertPropertyString}: {recordPropertyValue}");
            }
        }
        /// <summary>
        /// Looks the incident's computer up in the folder tree by the Guid's default "D" string
        /// form, lowercase and hyphenated. It returns null when there is no such entry, and needs
        /// ComputerId stored by GetIncidentInfo.
        /// </summary>
        private cuComputerTreeItem GetComputerRecord()
        {

            Guid computerId = (Guid)IncidentsProperties["ComputerId"];

            cuComputerTreeItem computerTreeItem;

            AlertsFactory.Current.ConsoleEngine.PublicConfiguration.PublicConfig
                .FolderTree.Computers.TryGetValue(computerId.ToString(), out computerTreeItem);


            return computerTreeItem;
        }

        private string GetComputerSourceName()
        {
            var computerName = string.Empty;
            var computerRecord = GetComputerRecord();

            if (computerRecord != null)
                computerName = computerRecord.sName;

            return computerName;
        }
        /// <summary>
        /// Keeps the text before the first dot. "srv01.corp.local" gives "srv01", and a single-word
        /// name is returned unchanged. Split returns at least one element, so the first part always
        /// exists.
        /// </summary>
        private string GetComputerNameShort()
        {
            var originalComputerName = GetComputerSourceName();
            // will not affect single word names
            var computerName = originalComputerName;
            if (!string.IsNullOrEmpty(originalComputerName))
            {
                var computerNeededName = originalComputerName.Split('.');
                if (computerNeededName.Length > 0)
                {
                    computerName = computerNeededName[0];
                }
            }

            return computerName;
        }

        /// <summary>
        /// Adds the folder path, the machine line (only when a name was found) and the reporter
        /// line with its "Reported by: " prefix.
        /// </summary>
        private void AddFolderMachineAndReportedByToMsg(StringBuilder stp, bool plainText)
        {
            stp.AppendLine(string.Format("\tFolder name: {0}", Record.sFolderPath));

            var computerName = GetComputerSourceName();
            if (!string.IsNullOrEmpty(computerName))
            {
                stp.AppendLine(string.Format("\tMachine name: {0}", AlertsFactory.GetMonikerPropertyString(computerName, plainText)));
            }

            var reportedByString = GetReportedByString(false);
            stp.AppendLine("\t" + reportedByString);
        }

        /// <summary>
        /// Describes who raised the alert. The monitor service reports the local machine name, and
        /// a console session reports its user and machine. With plainText true the "Reported by: "
        /// prefix is left out.
        /// </summary>
        private string GetReportedByString(bool plainText)
        {
            var result = plainText ? string.Empty : "Reported by: ";

            var reportedByString = string.Empty;
            var accountName = string.Empty;
            if (AlertsFactory.Current.ConsoleEngine.IsMonitor)
            {
                reportedByString = result + $"ZalriVio Monitor Service on {Environment.MachineName}";
            }
            else
            {
                accountName = AlertsFactory.Current.ConsoleEngine.CurrentAccount.UserName;
                reportedByString = result + $"ZalriVio Console user {accountName} on {Environment.MachineName}";
            }

            return reportedByString;
        }

        /// <summary>
        /// Builds an email subject. A stored template's subject is rendered with metadata
        /// variables, and its counter tokens are substituted once after the ListOfColumns wrapper
        /// is removed. Without a template it builds a fixed prefix plus the type text and,
        /// optionally, the incident subject and trigger name.
        /// </summary>
        private string GetCurrentSubject(bool addObjectName, bool addTriggerName, string emailMessageGuid)
        {
            string subject = @"ZalriVio alert mail - ";

            var template = AlertsFactory.Current.ConsoleEngine.EmailTemplateManager.GetTemplateById(emailMessageGuid);
            
            if (template != null)
            {
                var renderer = new TemplateRenderer(template.Subject);
                renderer.UpdateVariablesInTemplate(metedateTypeValueMapper, true, false);

                // The wrapper and every remaining double quote are removed, leading space is
                // trimmed, and counter tokens are then filled from the counter map once. The
                // subject is built before the body, so those values are the ones left from any
                // earlier rendering, or the factory defaults.
                if (template.Subject.Contains("ListOfColumns"))
                {
                    renderer.Replace("$(ListOfColumns:", string.Empty).Replace("\")", string.Empty).Replace("\"", string.Empty);
                    renderer.RemoveLeadingSpace();
                    renderer.UpdateVariablesInTemplate(countersTypeValueMapper, true, false);
                }

                return renderer.Render();
            }

            // For example, a machine-down incident with both options set gives the prefix,
            // "Machine down", " - Machine SRV01 is down (reason)" and " - " followed by the
            // trigger name.
            StringBuilder sbSubject = new StringBuilder(subject);

            //added email support from text or html
            var incidentsType = GetIncidentsTypeForSubject();

            sbSubject.Append(incidentsType);
            if (addObjectName)
                sbSubject.Append(GetIncidentSubject());

            if (addTriggerName)
                sbSubject.Append(" - " + Trigger.TriggerName);

            return sbSubject.ToString();

        }

        /// <summary>
        /// Type word for fallback subjects. Counter-based types show "Stress Level" or "Advanced
        /// Trigger", and any unlisted type shows "Unknown".
        /// </summary>
        private string GetIncidentsTypeForSubject()
        {
            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_HOST_CONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                case eIncidentType.GpuStress:
                case eIncidentType.VGpuStress:
                    if (Trigger.ConfigElement.AdvancedTriggerSettings == null)
                        return "Stress Level";

                    return "Advanced Trigger";
                case eIncidentType.EventEntryRecieved:
                    return "Windows Event";
                case eIncidentType.ProcessStarted:
                    return "Process Started";
                case eIncidentType.ProcessExited:
                    return "Process ended";
                case eIncidentType.UserLoggedOn:
                    return "User logged on";
                case eIncidentType.UserLoggedOff:
                    return "User logged off";
                case eIncidentType.SessionStateChanged:
                    return "Session state changed";
                case eIncidentType.ComputerDown:
                    return "Machine down";
                case eIncidentType.ScheduledSnapshot:
                    return "Scheduled Snapshot";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the subject fragment for this incident. Every non-empty result starts with " -
        /// ", which BuildMetaDataTypeValues relies on when it drops two characters. Unlisted types
        /// return an empty string.
        /// </summary>
        public string GetIncidentSubject()
        {
            object propertyValue;
            string accountName = null;
            string connectedToMachineOrSessionName = null;
            switch (IncidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.APPLICATION:
                case eIncidentType.ERROR:
                case eIncidentType.FABRIC:
                case eIncidentType.ERROR_IN_EVENT_LOG:
                case eIncidentType.SERVICE:
                case eIncidentType.DatastoreStress:
                case eIncidentType.DSHAStress:
                case eIncidentType.NetScalerStress:
                case eIncidentType.SBA_COUNTER_CROSSED_THRESHOLD:
                case eIncidentType.VDI_CONNECTION_INFORMATION:
                case eIncidentType.VDI_CONNECTION_FAILURE:
                case eIncidentType.REGISTRATION_FAILURE:
                case eIncidentType.REGISTRATION_INFORMATION:
                case eIncidentType.AvdHostPoolStress:
                case eIncidentType.AvdWorkspaceStress:
                case eIncidentType.AvdApplicationGroupStress:
                case eIncidentType.USER_CLIENT_CONNECTION_INFORMATION:
                case eIncidentType.USER_CLIENT_CONNECTION_FAILURE:
                case eIncidentType.AVD_HOST_DISCONNECT:
                case eIncidentType.AVD_HOST_CONNECT:
                case eIncidentType.AVD_SESSION_HOST:
                case eIncidentType.CLOUD_CONNECTION:
                case eIncidentType.AZURE_RESOURCE:
                case eIncidentType.GpuStress:
                case eIncidentType.VGpuStress:
                    // Service records get a sentence built from their service data. Null parts are
                    // rendered empty through the null-conditional chain.
                    if (Record.EntityType == eEntityType.Service)
                    {
                        var record = Record as paServiceRecord;
                        // For example, a service record gives `" - Service "Spooler" is Stopped on
                        // SRV01"`.
                        return " - Service \"" + record?.oData?.ServiceDisplayName + "\" is " + record?.oData?.ServiceStatus + " on " + record?.oData?.ComputerName;
                    }
                    // Other counter-based records supply their own subject text through
                    // IncidentSubject.
                    return " - " + Record.IncidentSubject;
                case eIncidentType.EventEntryRecieved:
                    paEventRecord eventIncidentRecord = Record as paEventRecord;
                    return " - Windows event " + eventIncidentRecord.EventID.ToString() + " from source " + eventIncidentRecord.Source + " logged on " + eventIncidentRecord.MachineName;
                case eIncidentType.ProcessStarted:
                    paProcessRecord processStartedRecord = Record as paProcessRecord;
                    return string.Format(" - Process {0} on {1} ({2})", processStartedRecord.oData.iPID, processStartedRecord.oData.sServerName, processStartedRecord.oData.sName);
                case eIncidentType.ProcessExited:
                    paProcessRecord processTerminatedRecord = Record as paProcessRecord;
                    return string.Format(" - Process {0} on {1} ({2})", processTerminatedRecord.oData.iPID, processTerminatedRecord.oData.sServerName, processTerminatedRecord.oData.sName);
                case eIncidentType.UserLoggedOn:
                    GetAccountAndSessionNames(Record, out accountName, out connectedToMachineOrSessionName);
                    return" - User " + accountName + " logged in to " + connectedToMachineOrSessionName;
                case eIncidentType.UserLoggedOff:
                    GetAccountAndSessionNames(Record, out accountName, out connectedToMachineOrSessionName);
                    return " - User " + accountName + " logged off from " + connectedToMachineOrSessionName;
                case eIncidentType.SessionStateChanged:
                    string fromState = null;
                    string toState = null;
                    GetAccountAndSessionNames(Record, out accountName, out connectedToMachineOrSessionName);
                    if (AdditionalProperties.TryGetValue("FromState", out propertyValue))
                    {
                        fromState = ((e_SessionState)Convert.ToInt32(propertyValue)).ToString();
                    }

                    if (AdditionalProperties.TryGetValue("ToState", out propertyValue))
                    {
                        toState = ((e_SessionState)Convert.ToInt32(propertyValue)).ToString();
                    }
                    return " - Session for user " + accountName + " on " + connectedToMachineOrSessionName + " changed from " + fromState + " to " + toState;
                case eIncidentType.ComputerDown:
                    string computerName = null;
                    var machineRecord = Record as paMachineRecord;
                    // Without an "Action" value the subject still names the event, but omits the
                    // machine and the reason.
                    if (AdditionalProperties.TryGetValue("Action", out propertyValue))
                    {
                        computerName = GetComputerReasonDownToString((eComputerDownFlags)Convert.ToInt32(propertyValue));
                        if (machineRecord != null)
                        {
                            return " - Machine " + machineRecord.sName + " is down (" + computerName + ")";
                        }
                        else
                        {
                            return " - A Machine is down (" + computerName + ")";
                        }
                    }
                    else
                    {
                        return " - A Machine is down";
                    }
                case eIncidentType.Scheduled:
                    return " - Scheduled task was activated";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads the user and server name from this incident's Record for either session shape, and
        /// leaves both as "" for other records.
        /// </summary>
        private void GetAccountAndSessionNames(paRecord record, out string accountName, out string connectedToMachineOrSessionName)
        {
            accountName = string.Empty;
            connectedToMachineOrSessionName = string.Empty;

            var sessionRecord = Record as paSessionRecord;
            if (sessionRecord != null)
            {
                accountName = sessionRecord.oData.sUserName;
                connectedToMachineOrSessionName = sessionRecord.oData.sServerName;
                return;
            }

            var xdSessionRecord = Record as paXDSessionRecord;
            if (xdSessionRecord != null)
            {
                accountName = xdSessionRecord.sUserName;
                connectedToMachineOrSessionName = xdSessionRecord.sServerName;
            }
        }
        /// <summary>
        /// Adds one labelled line from a session record's property collection. The value is read as
        /// a string and wrapped by GetMonikerPropertyString, and the label is the schema header.
        /// Unknown property ids add nothing.
        /// </summary>
        private void AddRecordPropertyValueToMessageBody(StringBuilder stp, paSessionRecord record, string property, bool plainText)
        {
            RecordProperty schemaProperty;
            record.Properties.TryGetValue(property, out schemaProperty);
            if (schemaProperty == null)
                return;
            var value = AlertsFactory.GetMonikerPropertyString(schemaProperty.GetProeprtyData<string>(), plainText);
            var header = schemaProperty.MetaData.Header;
            var line = string.Format("\t{0}: {1}", header, value);
            stp.AppendLine(line);
        }

        private void AddRecordPropertyValueToMessageBody(StringBuilder stp, paXDSessionRecord record, string property, bool plainText)
        {
            RecordProperty schemaProperty;
            record.Properties.TryGetValue(property, out schemaProperty);
            if (schemaProperty == null)
                return;
            var value = AlertsFactory.GetMonikerPropertyString(schemaProperty.GetProeprtyData<string>(), plainText);
            var header = schemaProperty.MetaData.Header;
            var line = string.Format("\t{0}: {1}", header, value);
            stp.AppendLine(line);
        }

        /// <summary>
        /// Creates one SMTP action per enabled SendSMTP action that has a "To" recipient. CC is
        /// optional. The subject and plain body are rendered per action from its template. Errors
        /// are logged and the actions built so far are returned.
        /// </summary>
        public List<IncidentSMTPAction> GetSMTPActions()
        {
            var smtpActions = new List<IncidentSMTPAction>();
            try
            {
                // The trigger is looked up again by id, so the actions reflect the factory's
                // current configuration. An unknown id gives an empty list.
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    // Iterates over a copy made by ToArray rather than over the live collection.
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.SendSMTP)
                        {
                            if (action.Disable == 1)
                                continue;
                            IncidentSMTPAction smtpAction = new IncidentSMTPAction(action, Record);
                            // An action with no "To" property is skipped entirely.
                            if (action.Properties.TryGetValue("To", out var actionProperty))
                            {
                                smtpAction.To = actionProperty.Value;
                                if (action.Properties.TryGetValue("CC", out actionProperty))
                                {
                                    smtpAction.CC = actionProperty.Value;
                                }

                                smtpAction.Subject = GetCurrentSubject(action.IsAddObjectNameToSubject, action.IsAddTriggerNameToSubject, action.TemplateId);
                                smtpAction.Message = GetEmailBody(action.TemplateId, false);
                                smtpActions.Add(smtpAction);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for SMTP actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return smtpActions;
        }

        /// <summary>
        /// Collects enabled audible-alert actions for this record. No message text is rendered for
        /// them.
        /// </summary>
        public List<IncidentAudibleAlertsAction> GetAudibleAlertsActionsProperties()
        {
            var audibleAlertsActions = new List<IncidentAudibleAlertsAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.AudibleAlerts)
                        {
                            if (action.Disable == 1)
                                continue;
                            IncidentAudibleAlertsAction audibleAlertsAction = new IncidentAudibleAlertsAction(action, Record);
                            audibleAlertsActions.Add(audibleAlertsAction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for Audible Alerts actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return audibleAlertsActions;
        }

        /// <summary>
        /// Event-log actions get one message: the subject, a CRLF, then the body rendered with the
        /// html flag set to true.
        /// </summary>
        public List<IncidentEventLogEntryAction> GetEventLogActionsProperties()
        {
            List<IncidentEventLogEntryAction> eventLogEntryActions = new List<IncidentEventLogEntryAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.EventLogEntry)
                        {
                            if (action.Disable == 1)
                                continue;
                            IncidentEventLogEntryAction eventLogEntryAction = new IncidentEventLogEntryAction(action, Record);
                            eventLogEntryAction.Message = $"{GetCurrentSubject(action.IsAddObjectNameToSubject, action.IsAddTriggerNameToSubject, action.TemplateId)}\r\n{GetEmailBody(action.TemplateId, true)}";
                            eventLogEntryActions.Add(eventLogEntryAction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for event log actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return eventLogEntryActions;
        }

        /// <summary>
        /// Unlike the other getters, this reads the Trigger held by the incident instead of looking
        /// it up again, and has no exception handling, so errors reach the caller.
        /// </summary>
        public List<IncindentRunSBAAction> GetAutoActionProperties()
        {
            var incindentRunSBAActions = new List<IncindentRunSBAAction>();

            foreach (var action in Trigger.TriggerActions)
            {
                if (action.TriggerActionType != (int)eIncidentTaskType.RunAction)
                    continue;
                if (action.Disable == 1)
                    continue;
                incindentRunSBAActions.Add(new IncindentRunSBAAction(action, Trigger.Scope));
            }

            return incindentRunSBAActions;
        }

        /// <summary>
        /// Collects enabled dump-to-disk actions. Lookup failures are logged and an empty or
        /// partial list is returned.
        /// </summary>
        public List<IncidentDumpToDiskAction> GetDumpToDiskActionsProperties()
        {
            List<IncidentDumpToDiskAction> incindentDumpToDiskActions = new List<IncidentDumpToDiskAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.DumpToDisk)
                        {
                            if (action.Disable == 1)
                                continue;
                            incindentDumpToDiskActions.Add(new IncidentDumpToDiskAction(action, Record));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for dump actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return incindentDumpToDiskActions;
        }

        /// <summary>
        /// Collects enabled record-snapshot actions under the same lookup and error rules as the
        /// other getters.
        /// </summary>
        public List<IncidentSnapshotAction> GetSnapshotActionsProperties()
        {
            List<IncidentSnapshotAction> incidentSnapshotActions = new List<IncidentSnapshotAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.RecordSnapshot)
                        {
                            if (action.Disable == 1)
                                continue;
                            incidentSnapshotActions.Add(new IncidentSnapshotAction(action, Record));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for dump actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return incidentSnapshotActions;
        }

        /// <summary>
        /// Returns true only when a run-action requests its output to be sent ("SendOutPut" parsing
        /// as true) and the trigger also has an email or SMTP action. Disabled actions are not
        /// filtered in this loop. The last SMTP action's To/CC and the last SendOutPut value win.
        /// </summary>
        public bool DoesHaveEmailFollowUp(out EmailRecipents recipents)
        {
            bool result = true;
            recipents = new EmailRecipents();
            bool sendOutput = false;
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    TriggerActionProperty actionProperty;
                    foreach (var action in actions)
                    {
                        switch ((eIncidentTaskType)action.TriggerActionType)
                        {
                            case eIncidentTaskType.Email:
                                // result is never changed from true, so any Email action sets the
                                // flag.
                                recipents.hasCloudEmails = recipents.hasCloudEmails || result;
                                break;
                            case eIncidentTaskType.SendSMTP:
                                if (action.Properties.TryGetValue("To", out actionProperty))
                                {
                                    recipents.smtpTo = actionProperty.Value;
                                }
                                if (action.Properties.TryGetValue("CC", out actionProperty))
                                {
                                    recipents.smtpCC = actionProperty.Value;
                                }
                                recipents.hasSMTP = recipents.hasSMTP || result;
                                break;
                            case eIncidentTaskType.RunAction:
                                if (action.Properties.TryGetValue("SendOutPut", out actionProperty))
                                {
                                    sendOutput = Convert.ToBoolean(actionProperty.Value);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, for example Convert.ToBoolean on a value like "yes", makes the
                // method return false. Recipients gathered so far stay in the out value.
                return false;
            }
            if (sendOutput)
            {
                return recipents.hasSMTP || recipents.hasCloudEmails;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collects enabled cloud email actions. GetServerActions renders their subject and message
        /// afterwards.
        /// </summary>
        public List<IncidentEmailAction> GetEmailActionsProperties()
        {
            List<IncidentEmailAction> emailActions = new List<IncidentEmailAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.Email)
                        {
                            if (action.Disable == 1)
                                continue;
                            emailActions.Add(new IncidentEmailAction(action, Record));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for email actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return emailActions;
        }

        /// <summary>
        /// Collects enabled push-notification actions. GetServerActions then fills their parameter
        /// dictionaries with the encrypted payload.
        /// </summary>
        public List<IncidentPushNotificationAction> GetPushNotificationsActionsProperties()
        {
            List<IncidentPushNotificationAction> pushNotificationActions = new List<IncidentPushNotificationAction>();
            try
            {
                if (AlertsFactory.Current.TryGetIncidentTrigger(TriggerId, out var trigger))
                {
                    var actions = trigger.TriggerActions.ToArray();
                    foreach (var action in actions)
                    {
                        if (action.TriggerActionType == (int)eIncidentTaskType.SendPushNotification)
                        {
                            if (action.Disable == 1)
                                continue;
                            pushNotificationActions.Add(new IncidentPushNotificationAction(action, Record));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during incident retrieve for push notifications actions.\r\n{0}",
                                CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }

            return pushNotificationActions;
        }

        /// <summary>
        /// For example, an incident queued 10 minutes ago with a 5-minute limit is old. A queue
        /// time equal to now or in the future never counts as old.
        /// </summary>
        public bool IsOldIncident(TimeSpan incidentExpiredInTime)
        {
            var span = DateTime.Now - IncidentEnteredQueue;

            if (DateTime.Now > IncidentEnteredQueue)
            {
                return span > incidentExpiredInTime;
            }
            else
            {
                return false;
            }
        }
    }
}
