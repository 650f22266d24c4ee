/*
 * Numeric error codes for the actions API, each paired through DescriptionAttribute with a
 * readable message, where an empty description marks the no-error case. Values fall into ranges:
 * 1001-1006 for request, certificate, signature and time checks, 1010-1011 for credential lookup,
 * 1021-1024 for denials, 1030 for a missing monitor, and 1040-1047 for execution and creation
 * failures.
 */
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public enum ActionsAPIErrorCode
    {
        /// <summary>
        /// NONE, None and NoErrors share the value 0, so they compare equal and any of them matches
        /// a zero code. Which of the three names Enum.ToString prints for 0 is not defined, so code
        /// should compare values rather than names.
        /// </summary>
        [Description("")]
        NONE = 0,
        [Description("")]
        None = NONE,
        [Description("")]
        NoErrors = NONE,
        /// <summary>
        /// The message text comes from the attribute, not the member name, and here the two differ:
        /// ActionNotFound reads as Instruction Not Found.
        /// </summary>
        [Description("Instruction Not Found")]
        ActionNotFound = 1001,
        [Description("Record Not Found")]
        RecordNotFound = 1002,
        [Description("Invalid Certificate")]
        InvalidCertificate = 1003,
        [Description("Invalid Signature")]
        InvalidSignature = 1004,
        [Description("Invalid Request")]
        InvalidRequest = 1005,
        [Description("Invalid Request Time")]
        InvalidTime = 1006,
        [Description("Failed Resolving Credentials From Cache")]
        FailedResolvingCredentialsFromCache = 1010,
        [Description("Credential Key Not Found")]
        CredsKeyNotFound = 1011,
        [Description("Instruction Denied")]
        InstructionDenied = 1021,
        [Description("Local Admin Denied")]
        LocalAdminDenied = 1022,
        [Description("User Denied")]
        UserDenied = 1023,
        [Description("Permission Error")]
        PermissionError = 1024,
        [Description("Monitor Not Found")]
        MonitorNotFound = 1030,
        [Description("Internal Error")]
        InternalError = 1040,
        [Description("Failed To Execute")]
        FailedOnExecute = 1041,
        [Description("No action to execute")]
        EmptyAction = 1042,
        [Description("Invalid entity type for this instruction")]
        InvalidEntityType = 1043,
        [Description("Error occurs on create action")]
        ErrorOnCreate = 1044,
        [Description("Argument missing")]
        ArgumentMissing = 1045,
        [Description("Duplicated action")]
        Duplicate = 1046,
        [Description("Invalid entity for this instruction")]
        InvalidEntity = 1047
    }
}
