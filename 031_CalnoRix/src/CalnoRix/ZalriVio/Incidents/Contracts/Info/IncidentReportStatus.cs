/*
 * Incident contract that adds to IncidentBasicData a reported flag and a reporting status that
 * says whether to keep, report or remove the incident from the buffer.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
	[DataContract]
	public class IncidentReportStatus : IncidentBasicData
	{
		#region Member Properties
		[DataMember]
		public bool Reported { get; set; }
		[DataMember]
		public eIncidentsReportingStatus ReportingStatus { get; set; }
		#endregion Member Properties
	}
}//end namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
