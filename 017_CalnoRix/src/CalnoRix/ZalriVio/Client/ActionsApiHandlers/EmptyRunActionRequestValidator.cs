/*
 * Requires inst and operationId. When no query is given, it also requires a table and at least one
 * record, with no record empty. With a query set, table and records are not checked, while no
 * query, table "t" and records ["a",""] is invalid.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class EmptyRunActionRequestValidator : RequestValidatorBase<RunActionRequest>
    {
        public EmptyRunActionRequestValidator()
        { }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidRequest;

        protected override bool IsValid(RunActionRequest request)
        {
            return string.IsNullOrEmpty(request.inst) ||
                    string.IsNullOrEmpty(request.operationId) ||
                    (request.query == null && (string.IsNullOrEmpty(request.table) || request.records == null || request.records.Length == 0 || request.records.Any(string.IsNullOrEmpty))) ? false : true;
        }
    }
}
