using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Incidents.Contracts.Schema;

namespace CalnoRix.ZalriVio.Incidents.Contracts
{
    /// <summary>
    /// Request parameters for the retrieval of the incidents info
    /// </summary>
    [DataContract]
    public class GetAllIncidentsReversedRequest
    {
        /// <summary>
        /// Sent by the console so the server can shape its response for that client version.
        /// </summary>
        [DataMember]
        public string ConsoleVersion { get; set; }

        /// <summary>
        /// Together with DBFriendlyName, this picks the organization's incident store to read from.
        /// </summary>
        [DataMember]
        public Guid OrganizationId { get; set; }

        [DataMember]
        public string DBFriendlyName { get; set; }

        /// <summary>
        /// Amount of Incidents to retrieve in GetIncidents functions
        /// </summary>
        [DataMember]
        public int MaxRowsToRetrieveInGetIncidents { get; set; }

        /// <summary>
        /// The current Console Control change index, the change index is the UID in SQL of the last update to incidents 
        /// For the first request this would be 0 
        /// NOTE!!!: To keep 2 pages synced logic must compare ChangeIndex!=LastUpdateIndex and not a max min to keep compatibility for base64 encoding / encryption
        /// </summary>
        [DataMember]
        public long LastChangesIndexInConsole { get; set; }

        /// <summary>
        /// The minimum updateIndex we have in console, all older updates can be ignored
        /// </summary>
        [DataMember]
        public long MaxToUpdateIndex { get; set; }

        /// <summary>
        /// To be used with HasMore, from last response (ExclusiveMax), not sure we need this
        /// -1 if not needed
        /// </summary>
        [DataMember]
        public long FromUpdateIndex { get; set; }

        /// <summary>
        /// The maximal row index in the incidents overwall history
        /// To insure the client does not get too much data,
        /// we use this parameter to limit the amount.
        /// </summary>
        [DataMember]
        public long ToUpdateIndex { get; set; }

        /// <summary>
        /// The advanced incident request we send only if MaxToUpdateIndex holds -1 and ToUpdateIndex holds the
        /// last incidents index at the time
        /// </summary>
        [DataMember]
        public AdvancedIncidentsInfoRequest AdvancedIncidentsRequest { get; set; }

        /// <summary>
        /// When true, Windows event message rows are left out of the returned incidents.
        /// </summary>
        [DataMember]
        public bool IgnoreWinEventMessages { get; set; }

        /// <summary>
        /// This filter removes matching incidents from the result.
        /// </summary>
        [DataMember]
        public string ExclusionFilterForIncidents { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetAllIncidentsReversedRequest"/> class.
        /// </summary>
        public GetAllIncidentsReversedRequest()
        {
        }

    }

    /// <summary>
    /// This class has no DataContract attribute, so the DataMember attributes on its properties
    /// have no effect. The serializer treats it as a plain type and includes every public
    /// read/write property.
    /// </summary>
    public class AdvancedIncidentsInfoRequest
    {
        /// <summary>
        /// Plays the same role as the outer request's LastChangesIndexInConsole, but for the
        /// advanced retrieval.
        /// </summary>
        [DataMember]
        public long LastChangesIndexInConsole { get; set; }

        /// <summary>
        /// To be used to reload incidents(cleared) if deleted from db, 
        /// see AdvancedIncidentsInfoResponse.MarkedForDeletionRecords
        /// </summary>
        [DataMember]
        public long MaxToUpdateIndex { get; set; }

        /// <summary>
        /// To be used with HasMore, from last response (ExclusiveMax), not sure we need this
        /// -1 if not needed
        /// </summary>
        [DataMember]
        public long FromUpdateIndex { get; set; }

        /// <summary>
        /// The maximal row index in the incidents overwall history
        /// To insure the client does not get too much data,
        /// we use this parameter to limit the amount.
        /// </summary>
        [DataMember]
        public long ToUpdateIndex { get; set; }

    }

    /// <summary>
    /// Response of the incidents retrieval
    /// </summary>
    [DataContract]
    public class GetAllIncidentsReversedResponse: BaseIncidentResponse
    {
        /// <summary>
        /// The DataSet travels as serialized XML, so its schema must match what the console expects
        /// to read.
        /// </summary>
        [DataMember]
        public DataSet dsIncidentsInfo { get; set; }

        /// <summary>
        /// Tells the console how many days back of incidents to show.
        /// </summary>
        [DataMember]
        public int ShowXDaysBefore { get; set; }

        /// <summary>
        /// When this is true, the client should send its next request starting from the
        /// ToUpdateIndex returned here.
        /// </summary>
        [DataMember]
        public bool HasMoreData { get; set; }

        /// <summary>
        /// FilterFrom, If the server has deleted any items, 
        /// it returns this to mark the console to get data from this new date,
        /// can be .min in server, console must refresh existing grid
        /// </summary>
        [DataMember]
        public long FromUpdateIndex { get; set; }

        /// <summary>
        /// FilterTo, HasMoreData will be true if ExclusiveMax incidentLongIndex>0, 
        /// and will hold the next incidentLongIndex which is exclsuive
        /// </summary>
        [DataMember]
        public long ToUpdateIndex { get; set; }

        /// <summary>
        /// Records the server has deleted, which the console must remove from its grid.
        /// </summary>
        [DataMember]
        public List<ItemToDelete> MarkedForDeletionRecords { get; set; }

        /// <summary>
        /// The total number of incidents left to fetch across all pages, compared with
        /// TotalRetrievedNow in this page.
        /// </summary>
        [DataMember]
        public int TotalIncidentsToRetrieve{ get; set; }

        [DataMember]
        public int TotalRetrievedNow{ get; set; }

        /// <summary>
        /// This is filled only for requests that carried an AdvancedIncidentsRequest, and it
        /// mirrors the paging fields of the outer response.
        /// </summary>
        [DataMember]
        public AdvancedIncidentsInfoResponse AdvancedIncidentsResponse { get; set; }

        public GetAllIncidentsReversedResponse()
        {
            // The list starts empty rather than null, so server code can add deletion records
            // without checking for null. A client may still receive null if the list is left out
            // on the wire.
            MarkedForDeletionRecords = new List<ItemToDelete>();
        }

    }

    /// <summary>
    /// This class also lacks a DataContract attribute, so every public read/write property is
    /// serialized whatever its DataMember marks say.
    /// </summary>
    public class AdvancedIncidentsInfoResponse
    {
        [DataMember]
        public DataSet dsIncidentsInfo { get; set; }

        [DataMember]
        public bool HasMoreData { get; set; }

        /// <summary>
        /// FilterFrom, If the server has deleted any items, 
        /// it returns this to mark the console to get data from this new date,
        /// can be .min in server, console must refresh existing grid
        /// </summary>
        [DataMember]
        public long FromUpdateIndex { get; set; }

        /// <summary>
        /// FilterTo, HasMoreData will be true if ExclusiveMax incidentLongIndex>0, 
        /// and will hold the next incidentLongIndex which is exclsuive
        /// </summary>
        [DataMember]
        public long ToUpdateIndex { get; set; }

        /// <summary>
        /// Unlike the outer response, this class has no constructor that creates the list, so this
        /// property is null until someone assigns it.
        /// </summary>
        [DataMember]
        public List<ItemToDelete> MarkedForDeletionRecords { get; set; }

        [DataMember]
        public int TotalIncidentsToRetrieve { get; set; }

        [DataMember]
        public int TotalRetrievedNow { get; set; }

    }

    /// <summary>
    /// Request parameters for the retrieval of the incidents info
    /// </summary>
    [DataContract]
    public class GetIncidentsInfoRequest
    {
        /// <summary>
        /// Gets or sets the incident info.
        /// </summary>
        /// <value>The report incident request.</value>
        [DataMember]
        public CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentInfo IncidentInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetIncidentsInfoRequest"/> class.
        /// </summary>
        public GetIncidentsInfoRequest()
        {
            // Each new request holds an empty IncidentInfo, so callers can set its fields directly
            // without creating one first.
            IncidentInfo = new CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentInfo();
        }
    }


    /// <summary>
    /// Response of the incidents info retrieval
    /// </summary>
    [DataContract]
    public class GetIncidentsInfoResponse
    {
        /// <summary>
        /// Holds the incident detail rows for the IncidentInfo given in the request.
        /// </summary>
        [DataMember]
        public DataSet dsIncidentsInfo { get; set; }

        /// <summary>
        /// Gets or sets the incident basic data.
        /// </summary>
        /// <value>The incident report status.</value>
        [DataMember]
        public CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentInfo IncidentInfo { get; set; }
    }


    /// <summary>
    /// Request parameters for the retrieval of the old incidents data
    /// </summary>
    [DataContract]
    public class GetOldIncidentsRequest : BaseIncidentRequest
    {

    }


    /// <summary>
    /// Response of the old incidents retrieval
    /// </summary>
    [DataContract]
    public class GetOldIncidentsResponse : BaseIncidentResponse
    {
        /// <summary>
        /// Gets or sets the incident basic data.
        /// </summary>
        /// <value>The incident report status.</value>
        [DataMember]
        public System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentBasicData> IncidentBasicDataCollection { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetOldIncidentsResponse"/> class.
        /// </summary>
        public GetOldIncidentsResponse()
        {
            // The collection starts empty, so a response with no old incidents carries an empty
            // collection rather than null.
            IncidentBasicDataCollection = new System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentBasicData>();
        }
    }



    /// <summary>
    /// Details about notifiers
    /// </summary>
    [DataContract]
    public class NotifierDescriptor
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is monitor.
        /// </summary>
        /// <value><c>true</c> if this instance is monitor; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool IsMonitor { get; set; }

        /// <summary>
        /// Gets or sets the notifier description.
        /// </summary>
        /// <value>The notifier description.</value>
        [DataMember]
        public string NotifierDescription { get; set; }

        /// <summary>
        /// Gets or sets the registery client id.
        /// </summary>
        /// <value>The client id.</value>
        [DataMember]
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the maximum incidents incidents per day.
        /// </summary>
        /// <value>The max incidents per day.</value>
        [DataMember]
        public int MaxIncidentsPerDay { get; set; }

        /// <summary>
        /// Gets or sets the penalty date.
        /// </summary>
        /// <value>The penalty date.</value>
        [DataMember]
        public DateTime PenaltyDateUtc { get; set; }

        /// <summary>
        /// Gets or sets the penalty date.
        /// </summary>
        /// <value>The penalty date.</value>
        [DataMember]
        public DateTime PenaltySinceDateUtc { get; set; }

        /// <summary>
        /// Gets or sets the last date when penalty mail was send.
        /// </summary>
        /// <value>The has penalty.</value>
        [DataMember]
        public DateTime LastSendPenaltyMail { get; set; }

        /// <summary>
        /// Gets or sets if client is in penalty.
        /// </summary>
        /// <value>The has penalty.</value>
        [DataMember]
        public bool IsInPenalty { get; set; }

        /// <summary>
        /// Compare with another notifier metadata
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsEqual(NotifierDescriptor other)
        {
            // A null argument never equals this instance, so the method returns false rather than
            // throwing.
            if(other == null) return false;
            if (this.IsMonitor != other.IsMonitor) return false;
            // The description and client id compare without regard to case, so two descriptors
            // differing only in letter case count as equal. Two null strings also compare as equal
            // here.
            if (string.Compare(this.NotifierDescription, other.NotifierDescription, true) != 0) return false;
            if (string.Compare(this.ClientId, other.ClientId, true) != 0) return false;
            if (this.MaxIncidentsPerDay != other.MaxIncidentsPerDay) return false;
            // DateTime.CompareTo looks only at ticks and ignores Kind, so a UTC value and a local
            // value with the same ticks count as equal.
            if (this.PenaltyDateUtc.CompareTo(other.PenaltyDateUtc) != 0) return false;
            if (this.PenaltySinceDateUtc.CompareTo(other.PenaltySinceDateUtc) != 0) return false;
            if (this.LastSendPenaltyMail.CompareTo(other.LastSendPenaltyMail) != 0) return false;
            if (this.IsInPenalty != other.IsInPenalty) return false;

            // Every serialized field has been compared by now, so a field added to this class must
            // also get a check above or IsEqual will ignore it.
            return true;
        }
    }

    /// <summary>
    /// Request parameters for the report of an incident
    /// </summary>
    [DataContract]
    public class ReportIncidentRequest: BaseIncidentRequest
    {

        /// <summary>
        /// Gets or sets the incident data collection.
        /// </summary>
        /// <value>The report incident request.</value>
        [DataMember]
        public System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentData> IncidentDataCollection { get; set; }

    }

    /// <summary>
    /// Response of the incident report result
    /// </summary>
    [DataContract]
    public class ReportIncidentResponse : BaseIncidentResponse
    {

        /// <summary>
        /// Gets or sets the incident report status.
        /// </summary>
        /// <value>The incident report status.</value>
        [DataMember]
        public System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentReportStatus> IncidentReportStatusCollection { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportIncidentResponse"/> class.
        /// </summary>
        public ReportIncidentResponse()
        {
            // The status collection starts empty, so an empty report gives back an empty
            // collection, not null.
            IncidentReportStatusCollection = new System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentReportStatus>();
        }
    }

}
