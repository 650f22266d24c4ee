/*
 * Turns a query's parameters into readable text that serves as its identifier, so equal parameters
 * give equal text. IDFromParam appends clauses in a fixed order, using GetContextName for the
 * caller and the recursive GetFilterExpression for the filter tree.
 */
using System.Linq;
using System.Text;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Services.UserManagementService;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public class QueryIDGenerator : IIDGenerator<QueryParams, string>
    {

		public QueryIDGenerator()
		{
        }

        public string Create(QueryParams queryParams) => IDFromParam(queryParams);

		/// <summary>
		/// Clauses go in the order by, under, from, where, match, order by, select, take; e.g.
		/// roles Admin, schema dbo, table Nodes and page size 50 give "by roles=Admin from
		/// dbo.Nodes take 50".
		/// </summary>
		protected static string IDFromParam(QueryParams q)
        {
	        StringBuilder sb = new StringBuilder();
			// UserContext that represents this executing query 
	        string userContext = GetContextName(q);
            // Apply UserContext
            sb.Append($"by {userContext} ");

			// The point from which the search start in the tree
			if (q.Focus != null) sb.Append($"under {q.Focus} ");

            sb.Append("from ");
			if (q.Schema != null) sb.Append(q.Schema).Append('.');
			sb.Append(q.Table);


			// Filtration
			if (q.Filter != null)
			{
				sb.Append($" where {GetFilterExpression(q.Filter)}");
			}

			// Filtration - Fulltext 
			if (q.Matchs != null) sb.Append($" match ({string.Join("|", q.Matchs.Select(m => $"{m.FieldName} {m.MatchTerm} {m.IsRegex}"))})");


			// We do not support Multi values at this moment
			if (q.Sort != null && q.Sort.Any())
			{
				// Only the first sort field enters the text, so queries differing only in later
				// sort fields share an ID.
				QuerySortParams sortField = q.Sort.First();
				sb.Append($" order by {sortField.FieldName} {sortField.SortDirection}");
			}

			if (q.Fields != null) sb.Append(" select " + string.Join(",", q.Fields.Select(f => f.FieldName)));


			if (q.Page != null) sb.Append($" take {q.Page.PageSize}");

            return sb.ToString();
        }



        private static string GetContextName(QueryParams queryParams)
        {
		    var contextName = queryParams.UserContext.GetUserRolesString();
		    // When the roles string is the literal N/A, the UPN and email identify the user
		    // instead.
		    if (contextName != @"N/A")
			    contextName = $"roles={contextName}";
		    else
			    contextName = $"upn={queryParams.UserContext.GetUPN()} email={queryParams.UserContext.GetEmail()}";

		    return contextName;
		}

        private static string GetFilterExpression(QueryBooleanParams qFilter)
        {
	        if (qFilter == null) return string.Empty;

	        if (qFilter is QueryPredicate predicateParams)
	        {
		        return $"{predicateParams.Field.PropertyName} {predicateParams.Operator} {predicateParams.Field.Value}";
	        }
	        else if (qFilter is QueryLogicalParams logicalParams)
	        {
		        if (logicalParams.Items != null)
		        {
			        // Each child is wrapped in parentheses and joined by the operator with no
			        // spaces added, e.g. "(a = 1)and(b = 2)"; null Items or other filter types
			        // yield an empty string.
			        return string.Join(logicalParams.LogicalOperator, logicalParams.Items.Select(item => $"({GetFilterExpression(item)})"));
		        }
	        }

	        return string.Empty;
        }
    }
}
