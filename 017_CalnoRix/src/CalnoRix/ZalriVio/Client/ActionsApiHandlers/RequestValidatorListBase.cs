/*
 * Base for composite validators whose subclass fills the validators list; ValidateRequest runs
 * them in list order and stops at the first one that does not return NONE.
 */
using System.Collections.Generic;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public abstract class RequestValidatorListBase<T> : IRequestValidator<T> where T : UserAuthJsonRequest
    {
        protected List<IRequestValidator<T>> validators;

        public ActionsAPIErrorCode ValidateRequest(T req)
        {
            try
            {
                var res = validators.Find(rv => rv.ValidateRequest(req) != ActionsAPIErrorCode.NONE);
                // The result is the failing validator's ErrorCode property, not the value its
                // ValidateRequest returned, and any exception, including one from a null list,
                // yields this list's own ErrorCode.
                return res==null?ActionsAPIErrorCode.NONE:res.ErrorCode; }
            catch 
            {
                return ErrorCode;
            }
        }
        public abstract ActionsAPIErrorCode ErrorCode { get; }
    }
}
