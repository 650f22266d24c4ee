/*
 * WCF service contract for the incident dispatcher, covering client and incident status checks,
 * incident reporting, fetching old incidents, notifier checkout, service health, default templates
 * and follow-up handling. Each operation takes a single request object, and two of them return
 * nothing.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Incidents.Contracts;

namespace CalnoRix.ZalriVio.Incidents
{
    [ServiceContract]
    public interface IIncidentDispatcher
    {
        #region ClientServices
        [OperationContract]
        CheckClientStatusResponse CheckClientStatus(CheckClientStatusRequest request);
        #endregion

        #region IncidentsServices
        [OperationContract]
        CheckIncidentsStatusResponse CheckIncidentsStatus(CheckIncidentsStatusRequest request);

        [OperationContract]
        ReportIncidentResponse ReportIncidents(ReportIncidentRequest request);

        [OperationContract]
        GetOldIncidentsResponse GetOldIncidents(GetOldIncidentsRequest request);

        /// <summary>
        /// Declared void without IsOneWay, so a WCF caller still waits for the call to finish and
        /// still receives faults.
        /// </summary>
        [OperationContract]
        void IncidentNotifierCheckout(CheckClientStatusRequest request);

        [OperationContract]
        BaseIncidentResponse CheckIncidentsServiceStatus(BaseIncidentRequest request);

        [OperationContract]
        GetDefaultTemplatesResponse GetDefaultTemplates(GetDefaultTemplatesRequest request);

        [OperationContract]
        void HandleFollowUpActions(ReportIncidentRequest request);

        #endregion //IncidentsServices
    }
}//end namespace CalnoRix.ZalriVio.Incidents
