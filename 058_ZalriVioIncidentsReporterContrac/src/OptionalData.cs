/*
 * Defines serializable data contracts for incident reporting: actions, incident records and
 * batches, identifiers, name/value pairs, record locations and trigger conditions. The types hold
 * no logic. Each is a property bag whose DataMember Order values fix the element sequence the
 * DataContractSerializer writes and expects to read. IncidentDataBatch groups IncidentData items
 * for transfer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.IncidentsReporter.Contracts {
    [DataContract]
    public class ActionInfo {
        /// <summary>
        /// Orders run from 1 to 5 with no gaps, and inserting or renumbering a member changes the
        /// serialized element order that peers read.
        /// </summary>
        [DataMember(Order = 1)]
        public Guid OrganizationId { get; set; }

        [DataMember(Order = 2)]
        public int ActionType { get; set; }

        [DataMember(Order = 3)]
        public string ActionParameter { get; set; }

        /// <summary>
        /// The DataContractSerializer writes a byte array as a single base64 text element, separate
        /// from the string ActionParameter.
        /// </summary>
        [DataMember(Order = 4)]
        public byte[] ActionParameterByteArr { get; set; }

        [DataMember(Order = 5)]
        public int MaxRepettions { get; set; }
    }

    [DataContract]
    public class IncidentData {
        [DataMember(Order = 1)]
        public Guid OrganizationId { get; set; }

        [DataMember(Order = 2)]
        public string OrganizationName { get; set; }

        [DataMember(Order = 3)]
        public Guid CallerId { get; set; }

        [DataMember(Order = 4)]
        public bool IsMonitor { get; set; }

        [DataMember(Order = 5)]
        public string NotifierDescription { get; set; }

        [DataMember(Order = 6)]
        public string DBFriendlyName { get; set; }

        [DataMember(Order = 7)]
        public string AppVersion { get; set; }

        #region IncidentIdentifier

        /// <summary>
        /// These members mirror IncidentIdentifier, but some names differ: Type here is
        /// IncidentState there, and ServerIncidentId here is ServrIncidentId there. Because the
        /// element names do not match, moving data between the two needs explicit mapping.
        /// </summary>
        [DataMember(Order = 8)]
        public IncidentState Type { get; set; }

        [DataMember(Order = 9)]
        public uint ServerIncidentId { get; set; }

        [DataMember(Order = 10)]
        public string TriggerId { get; set; }

        [DataMember(Order = 11)]
        public string RecordGlobalId { get; set; }

        [DataMember(Order = 12)]
        public IncidentType IncidentType { get; set; }

        [DataMember(Order = 13)]
        public DateTime IncidentTimeUTC { get; set; }

        [DataMember(Order = 14)]
        public double TimeZoneSecondOffset { get; set; }

        /// <summary>
        /// This value is nullable, so an absent interval serializes as a nil element rather than as
        /// zero.
        /// </summary>
        [DataMember(Order = 15)]
        public int? SecondsBetweenIncidents { get; set; }

        [DataMember(Order = 16)]
        public bool IsContinues { get; set; }

        [DataMember(Order = 17)]
        public string Key { get; set; }

        [DataMember(Order = 18)]
        public string TriggerName { get; set; }

        #endregion

        /// <summary>
        /// This dictionary serializes as a sequence of key/value entries, and the dictionary keeps
        /// each key unique.
        /// </summary>
        [DataMember(Order = 19)]
        public Dictionary<string, string> IncidentsProperties { get; set; }

        [DataMember(Order = 20)]
        public string IncidentTriggerConfig { get; set; }
    }

    [DataContract]
    public class IncidentDataBatch {
        /// <summary>
        /// The initializer gives a newly constructed batch an empty list. The
        /// DataContractSerializer does not run constructors or initializers, so a deserialized
        /// batch with no Incidents element ends up with null here.
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<IncidentData> Incidents { get; set; } = new List<IncidentData>();
    }


    [DataContract]
    public class IncidentIdentifier {
        /// <summary>
        /// This class carries a subset of IncidentData's identifier members. It is renumbered from
        /// 1, with IncidentState moved last and no TimeZoneSecondOffset, IsContinues, Key or
        /// TriggerName. The two contracts therefore cannot be swapped by position.
        /// </summary>
        [DataMember(Order = 1)]
        public uint ServrIncidentId { get; set; }

        [DataMember(Order = 2)]
        public string TriggerId { get; set; }

        [DataMember(Order = 3)]
        public string RecordGlobalId { get; set; }

        [DataMember(Order = 4)]
        public IncidentType IncidentType { get; set; }

        [DataMember(Order = 5)]
        public DateTime IncidentTimeUTC { get; set; }

        [DataMember(Order = 6)]
        public int? SecondsBetweenIncidents { get; set; }

        [DataMember(Order = 7)]
        public IncidentState IncidentState { get; set; }
    }

    [DataContract]
    public class IncidentProperty {
        [DataMember(Order = 1)]
        public string PropertyName { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }
    }

    [DataContract]
    public class RecordBasicData {
        [DataMember(Order = 1)]
        public string TableName { get; set; }
        [DataMember(Order = 2)]
        public Guid ComputerId { get; set; }
        [DataMember(Order = 3)]
        public Guid FolderId { get; set; }
    }

    [DataContract]
    public class SimplifiedTriggerCondition {
        [DataMember(Order = 1)]
        public string TriggerName { get; set; }
        [DataMember(Order = 2)]
        public string Description { get; set; }

        [DataMember(Order = 3)]
        public string FilterCondition { get; set; }
        [DataMember(Order = 4)]
        public string Action { get; set; }
        [DataMember(Order = 5)]
        public bool Enabled { get; set; }
        /// <summary>
        /// This interval is text, unlike the int? SecondsBetweenIncidents in IncidentData. Every
        /// member of this class is a string or bool.
        /// </summary>
        [DataMember(Order = 6)]
        public string MinTimeBetweenIncidents { get; set; }
        [DataMember(Order = 7)]
        public string TriggerType { get; set; }
        [DataMember(Order = 8)]
        public string TableName { get; set; }
    }




}
