using HorizonViewAccessor.ViewApiService;
using System;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to Query management and functionalities through Horizon API.
    /// </summary>
    public class QueryService : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of QueryService type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public QueryService(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Creates a query on the View Database. Service often called in conjunction with
        /// the QueryService.QueryService_GetNext method. Performs an atomic query create and
        /// get on the first block of results.
        /// </summary>
        /// <param name="definition">Defines the parameters of this query</param>
        /// <returns>The results of the query</returns>
        public QueryResults QueryService_Create(QueryDefinition definition)
        {
            // Stays null if the delegate never runs, so callers must handle a null result.
            QueryResults result = null;
            // The assignment happens inside the delegate, so the result only escapes through the
            // captured local.
            RunInSession(new Action(() => { result = Client.QueryService_Create(This, definition); }));
            return result;
        }

        /// <summary>
        /// Deletes a query identifier.
        /// </summary>
        /// <param name="id">A previously returned id from a QueryService.QueryService_Create.</param>
        public void QueryService_Delete(QueryId id)
        {
            // The id must come from an earlier QueryService_Create made in this same session.
            RunInSession(new Action(() => { Client.QueryService_Delete(This, id); }));
        }

        /// <summary>
        /// Deletes all existing queries.
        /// </summary>
        public void QueryService_DeleteAll()
        {
            // Clears every query of the session, including ones other callers may still be paging
            // through.
            RunInSession(new Action(() => { Client.QueryService_DeleteAll(This); }));
        }

        /// <summary>
        /// Fetches a block of results from query without restarting the query. The query identifier
        /// argument must be obtained from a prior call to either QueryService.QueryService_Create (the atomic get operation).
        /// The query must not have timed out. The service may return multiple results to the client in each
        /// call thereby increasing the performance of query operation.  The query terminates at the end
        /// of result set or when the query times out. Invoking this operation after the query has ended
        /// will simply return a set of empty results.
        /// </summary>
        /// <param name="id">A previously returned id from a QueryService.QueryService_Create.</param>
        /// <returns>The results of the query</returns>
        public QueryResults QueryService_GetNext(QueryId id)
        {
            // Null unless the delegate ran; an ended query returns empty results rather than null.
            QueryResults result = null;
            // Repeat until a block comes back empty; each call moves the server-side cursor
            // forward.
            RunInSession(new Action(() => { result = Client.QueryService_GetNext(This, id); }));
            return result;
        }
    }
}
