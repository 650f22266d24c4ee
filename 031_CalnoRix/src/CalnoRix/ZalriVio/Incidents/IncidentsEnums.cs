/*
 * Enumerations for the incident subsystem, spread over three namespaces: property source and
 * viewer types, sort direction, uptime buckets, image kinds, server error codes, reporting status,
 * incident lifecycle state and info categories. Several are DataContracts so their values travel
 * over WCF, and Description attributes supply display text.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents
{
	#region Enums (eSourcePropertyType , eViewerPropertyType)
	public enum eSourcePropertyType
	{
		None = 0,
		Property = 1,
		IncidentAdditionalProperty = 2,
		Custom =3
	}

	public enum eViewerPropertyType
	{
		None = 0,
		String = 1,
		Int = 2,
		Date = 3,
		Counter = 4,
		Enum = 5,
		Linked = 6,
	}
	#endregion Enums (eSourcePropertyType , eViewerPropertyType)

	#region ColumnSortedDirection
	public enum ColumnSortedDirection
	{
		None=0,		// No Sort
		Ascending=1, // Direct Sort
		Descending=2 // Inderict Sort
	}	
	#endregion

	public enum eUnsupportedIncidentType
	{
		Scheduled	=0 //for Stress incidents
	}

	[DataContract]
	public enum eIncidentPropertyDataType
	{
		/// <summary>
		/// Members are numbered explicitly from 0 to 4, with None meaning no data type.
		/// </summary>
		[DataMember]
		None = 0,
		[DataMember]
		ValueString = 1,
		[DataMember]
		ValueInt = 2,
		[DataMember]
		ValueDates = 3,
		[DataMember]
		ValueCounter = 4
	}

	#region eUptimeGroup
	public enum eUptimeGroup
	{
		/// <summary>
		/// NA is -1, so it sits below every real bucket, which starts at 0. The Description text is
		/// the display label and is read through DescriptionAttribute.
		/// </summary>
		[Description("N/A")]
		NA = -1,
		[Description("0 – 1 hour")]
		To_1_Hour = 0,
		[Description("1 hour – 1 day")]
		From_1_Hour_To_1_Day = 1,
		[Description("1 day – 1 week")]
		From_1_Day_To_1_week = 2,
		[Description("1 week – 1 month")]
		From_1_week_To_1_Month = 3,
		[Description("1 month - 3 months")]
		From_1_Month_To_3_Months = 4,
		[Description("3 months - 6 months")]
		From_3_Months_To_6_Months = 5,
		[Description("6 months – 1 year")]
		From_6_Months_To_1_Year = 6,
		[Description("> 1 year")]
		More_Than_Year = 7
	}
	#endregion eUptimeGroup
	#region eIncidentImageType
	[DataContract]
	public enum eIncidentImageType
	{
		[Description("Stress Level (Low)")]
		[EnumMember]
		StressLevelLow = 0,
		/// <summary>
		/// Members without an explicit value continue from the previous one, so Medium, High and
		/// Critical are 1, 2 and 3 before EventEntryRecieved is fixed at 4.
		/// </summary>
		[Description("Stress Level (Medium)")]
		[EnumMember]
		StressLevelMedium,
		[Description("Stress Level (High)")]
		[EnumMember]
		StressLevelHigh,
		[Description("Stress Level (Critical)")]
		[EnumMember]
		StressLevelCritical,
		[Description("Windows Event")]
		[EnumMember]
		EventEntryRecieved = 4,
		[Description("Machine Down")]
		[EnumMember]
		ComputerDown = 5,
		[Description("Process Started")]
		[EnumMember]
		ProcessStarted = 6,
		[Description("Process Ended")]
		[EnumMember]
		ProcessExited = 7,
		[Description("User Logged On")]
		[EnumMember]
		UserLoggedOn = 8,
		[Description("User Logged Off")]
		[EnumMember]
		UserLoggedOff = 9,
		[Description("Session State Changed")]
		[EnumMember]
		SessionStateChanged = 10
	}
	#endregion	//end eIncidentImageType

	#region IncidentsServerErrors
	public enum eIncidentsServerErrors
	{
		/// <summary>
		/// Codes run from 701 through 709 with one per dispatcher operation, plus the two
		/// organization conditions.
		/// </summary>
		CheckClientStatus = 701,
		CheckIncidentsStatus = 702,
		ReportIncidents = 703,
		GetOldIncidents = 704,
		IncidentNotifierCheckout = 705,
		OrganizationInPenalty = 706,
		OrganizationReportIlegalDateTime = 707,
		GetDefaultTemplates = 708,
		HandleFollowUpActions =709
	}
	#endregion IncidentsServerErrors

	#region eIncidentsReportingStatus
	[DataContract]
	public enum eIncidentsReportingStatus
	{
		[EnumMember]
		KeepInBuffer = 0,
		[EnumMember]
		Report = 1,
		[EnumMember]
		RemoveFromBuffer
	}
	#endregion eIncidentsReportingStatus
}

namespace CalnoRix.ZalriVio.Incidents.Contracts
{
	#region eIncidentState	
	[DataContract]
	public enum eIncidentState
	{
		[EnumMember]
		Created = 0,//New Incidents with an active violation
		[EnumMember]
		Alive,//Incident was already handled and recieves violation updates
		[EnumMember]
		Closed//One branch was closed , no more updates came or expected
	}
	#endregion	
}

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
	[DataContract]
	public enum eIncidentsInfoType
	{
		[EnumMember]
		IncidentsTypes = 0,
		/// <summary>
		/// Implicitly 1, with IncidentsInstances following as 2.
		/// </summary>
		[EnumMember]
		IncidentsGroups,
		[EnumMember]
		IncidentsInstances
	}
}
