/*
 * Sends a set of policy roles, with an optional token, to the permissions service in one
 * SetupPolicy request. The roles come from the Roles parameter or, when that is null, from a Json
 * string. That string is parsed into this cmdlet type, and only the resulting Roles value is used.
 * The asynchronous service call runs on a task that is waited on, and any exception or non-zero
 * ErrorCode is rethrown on the cmdlet's thread.
 */
using System;
using System.Management.Automation;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using Newtonsoft.Json.Linq;

namespace ZalriVio.PowerShell.User.Cmdlets.Permissions
{
    [Cmdlet(VerbsCommon.Add, "CUPolicyRoles")]
    public class SetupPolicyRoles : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1)]
        public PolicyRoleDescriptor[] Roles { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public string Json { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string Token { get; set; }

        protected override void ProcessRecord()
        {
            // Roles takes precedence: Json is read only when Roles is null, so an empty Roles
            // array also skips Json.
            if (Roles == null)
            {
                InitFromJson();
            }

            var request = new SetupPolicyRequest()
            {
                PolicyRoles = Roles,
                Token = Token
            };
            InvokeServiceMethod((IConfigurationService service) =>
            {
                Exception failure = null;
                // The call runs on a thread-pool task that is waited on synchronously; errors are
                // caught into failure, so Wait never wraps them in AggregateException.
                Task.Run(async () =>
                {
                    try
                    {
                        var response = await ((IPermissionsService)service).SetupPolicy(request);
                        // Any non-zero ErrorCode counts as failure, and its ErrorMessage becomes
                        // the exception text.
                        if (response.ErrorCode != 0)
                        {
                            throw new Exception(response.ErrorMessage);
                        }
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                }).Wait();

                if (failure != null)
                {
                    // Rethrown outside the task, so InvokeServiceMethod sees the exception as
                    // caught, not wrapped.
                    throw failure;
                }
            });
        }

        private void InitFromJson()
        {
            if (string.IsNullOrEmpty(Json))
            {
                // ThrowTerminatingError stops the cmdlet, so giving neither Roles nor Json ends
                // processing before any request is built.
                ThrowTerminatingError(new ErrorRecord
                    (
                        new Exception("Missing commands arguments"),
                        ConfigurationErrorCodes.None.ToString(),
                        ErrorCategory.InvalidArgument,
                        null
                    )
                );
            }

            // Json must be an object with a Roles array, as in {"Roles":[...]}; other properties
            // in it, such as a Token, are not used. Malformed text throws from JObject.Parse.
            var container = JObject.Parse(Json).ToObject<SetupPolicyRoles>();
            Roles = container.Roles;
            // A JSON object without Roles, or with Roles set to null, ends here with a terminating
            // InvalidArgument error.
            if (Roles == null)
            {
                ThrowTerminatingError(new ErrorRecord
                    (
                        new Exception("Invalid Json format"),
                        ConfigurationErrorCodes.None.ToString(),
                        ErrorCategory.InvalidArgument,
                        null
                    )
                );
            }
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
