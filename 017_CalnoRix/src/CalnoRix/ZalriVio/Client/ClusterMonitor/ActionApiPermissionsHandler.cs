/*
 * Runs three permission checks in order against an instruction, a subject record and a user. It
 * returns the first response whose error code is not NoErrors, or the shared no-error response
 * when every check passes. Any exception raised by a check is logged and turned into a
 * PermissionError response.
 */
using System;
using System.Collections.Generic;
using log4net;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class ActionApiPermissionsHandler : IActionApiValidationHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger("ClusterMonitor.GraphConnector");
        public ActionsAPIErrorCode ErrorCode { get; }

        /// <summary>
        /// List order decides evaluation order: the loop stops at the first rejection, so later
        /// handlers never run once an earlier one fails.
        /// </summary>
        private readonly List<IActionApiValidationHandler> _validationHandlers =
            new List<IActionApiValidationHandler>()
            {
                new UserVerificationPermissionHandler(),
                new UserActionApiPermissionHandler(),
                new LocalAdminActionApiPermissionHandler()
            };

        public ActionApiPermissionsHandler()
        {

        }

        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            try
            {
                foreach (var validationHandler in _validationHandlers)
                {
                    var result = validationHandler.Validate(inst, subject, user);
                    if (result.ErrorCode != ActionsAPIErrorCode.NoErrors)
                        return result;
                }

                return ActionsApiValidationResponse.NoErrorResponse;
            }
            catch (Exception e)
            {
                Logger.Error(
                    $"HandlePermissions error occurs for subject {subject.Identity} user {user.Name} error {e}");
                return new ActionsApiValidationResponse
                {
                    ErrorCode = ActionsAPIErrorCode.PermissionError,
                    ErrorMessage = $"{ActionsAPIErrorCode.PermissionError.GetDescription()}.{Environment.NewLine + e.Message}"
                };
            }
        }
    }
}
