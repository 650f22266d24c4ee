/*
 * WCF client-side service contract with three request/response operations: fetching incidents in
 * reversed order, deleting incidents and reading event messages, each taking one request object
 * and returning one response object.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Incidents.Contracts;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// This interface implements the client side 
    /// </summary>
    [ServiceContract]
	public interface IIncidentsData
	{
		[OperationContract]
		GetAllIncidentsReversedResponse GetIncidentsReversed(GetAllIncidentsReversedRequest request);

		[OperationContract]
		DeleteIncidentsResponse DeleteIncidents(DeleteIncidentsRequest request);

		[OperationContract]
		GetEventsMessagesResponse GetEventsMessages(GetEventsMessagesRequest request);
	}
}
