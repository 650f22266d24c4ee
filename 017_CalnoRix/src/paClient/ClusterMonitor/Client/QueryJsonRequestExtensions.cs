/*
 * Helper methods on query requests. They fill in default options and spot special query shapes:
 * the folders table, single-record pages, and exact-match filters on Path or ObjectGuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace paClient.ClusterMonitor.Client
{
    internal static class QueryJsonRequestExtensions
    {
        /// <summary>
        /// Changes the request in place, so later reads of request.body.options see the same
        /// instance that this method returns, with counters filled in.
        /// </summary>
        public static QueryJsonOptions SetDefaults(this QueryJsonRequest request)
        {
            request.body.options = request.body.options ?? new QueryJsonOptions();
            QueryJsonOptions options = request.body.options;
            options.counters = (options.counters ?? new CounterQueryOptions());
            return options;
        }

        public static bool IsGetFoldersQuery(this QueryJsonRequest request)
        {
            // Matches the Folders table when the scheme is missing, empty, or Main, ignoring case;
            // any other scheme is not a folders query.
            return request.body.table.EqualsIgnoreCase("Folders") && (string.IsNullOrEmpty(request.body.scheme) || request.body.scheme.EqualsIgnoreCase("Main"));
        }

        public static bool IsSingleRecordQuery(this QueryJsonRequest request)
        {
            // True only for page size 1 at offset 0. A missing page, or a size-1 page at offset 5,
            // returns false.
            return request.body.page != null && request.body.page.size == 1 && request.body.page.offset == 0;
        }

        public static bool TryGetPathExactMatch(this QueryJsonRequest request, out Condition condition)
        {
            return request.TryGetExactMatchFiter("Path", out condition);
        }

        public static bool TryGetIdExactMatch(this QueryJsonRequest request, out Condition condition)
        {
            return request.TryGetExactMatchFiter("ObjectGuid", out condition);
        }

        private static bool EqualsIgnoreCase(this string first, string second)
        {
            // string.Equals accepts null on either side, so a null field or table simply fails to
            // match instead of throwing.
            return string.Equals(first, second, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Looks only at the top-level where condition and its direct and children, not deeper
        /// nesting. It returns the first condition, in that order, whose field matches with the eq
        /// operator.
        /// </summary>
        private static bool TryGetExactMatchFiter(this QueryJsonRequest request, string fieldName, out Condition match)
        {
            if (request.body.where == null)
            {
                match = null;
                return false;
            }
            List<Condition> list = new List<Condition> { request.body.where };
            // An and list that is null or empty adds nothing, so only the top-level condition is
            // checked.
            if (request.body.where.and != null && request.body.where.and.Any<Condition>())
            {
                list.AddMany(request.body.where.and);
            }
            foreach (Condition condition in list)
            {
                if (condition.field.EqualsIgnoreCase(fieldName) && condition.op.EqualsIgnoreCase("eq"))
                {
                    match = condition;
                    return true;
                }
            }
            match = null;
            return false;
        }

    }
}
