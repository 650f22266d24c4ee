/*
 * Data contracts that identify an incident and carry its name/value properties.
 * IncidentKeyDescriptor combines trigger, record, type and UTC time into a lowercase text key, and
 * IncidentProperty holds one attribute pair that can be serialized over WCF and as XML attributes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
	#region IncidentKeyDescriptor
	[DataContract]
	public class IncidentKeyDescriptor
	{
		#region MemberVariables
		string m_TriggerId;
		string m_RecordGlobalId;
		eIncidentType m_IncidentType;
		DateTime m_IncidentTimeUTC;
		int? m_SecondsBetweenIncidents; //mainly used for continues incidents
		#endregion

		#region Constructor
		public IncidentKeyDescriptor(){}
		#endregion

		#region Properties
		[DataMember]
		public string TriggerId
		{
			get { return m_TriggerId; }
			set { m_TriggerId = value; }
		}

		[DataMember]
		public string RecordGlobalId
		{
			get { return m_RecordGlobalId; }
			set { m_RecordGlobalId = value; }
		}

		[DataMember]
		public eIncidentType IncidentType
		{
			get { return m_IncidentType; }
			set { m_IncidentType = value; }
		}

		[DataMember]
		public DateTime IncidentTimeUTC
		{
			get { return m_IncidentTimeUTC; }
			set { m_IncidentTimeUTC = value; }
		}

		[DataMember]
		public int? SecondsBetweenIncidents
		{
			get { return m_SecondsBetweenIncidents; }
			set { m_SecondsBetweenIncidents = value; }
		}

		public bool IsContinues
		{
			// True for TriggerOutputArrived or for whatever type IncidentsSchema.IsStressIncident
			// accepts; every other type reports false.
			get { return IncidentType == eIncidentType.TriggerOutputArrived || IncidentsSchema.IsStressIncident(IncidentType); }
		}

		public string Key
		{
			// Joins four parts with semicolons and lowercases the result, so keys differing only
			// in case are equal. A null TriggerId or RecordGlobalId becomes an empty segment, and
			// the time uses the current culture's default DateTime format, so keys built under
			// different cultures can differ.
			get { return ((TriggerId + ";" + RecordGlobalId + ";" + IncidentType.ToString() + ";" + IncidentTimeUTC.ToString())).ToLower(); }
		}
		#endregion
	}
	#endregion

	#region IncidentProperty
	[DataContract]
	public class IncidentProperty
	{
		public IncidentProperty()
		{}
		public IncidentProperty(string sPropertyName , string sValue)
		{
			PropertyName = sPropertyName;
			// ToString on a string returns the same text, and a null sValue throws
			// NullReferenceException here.
			Value = sValue.ToString();
		}

		#region MemberVariables
		string m_PropertyName;
		string m_Value;
		#endregion Member Variables

		#region Properties
		[XmlAttribute]
		[DataMember]
		public string PropertyName
		{
			get { return m_PropertyName; }
			set { m_PropertyName = value; }
		}
		
		[XmlAttribute]
		[DataMember]
		public string Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}
		#endregion Properties
	}
	#endregion
}//end namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
