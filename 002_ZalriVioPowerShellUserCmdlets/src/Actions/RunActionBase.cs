/*
 * Builds the request that both action-running cmdlets send to the actions service. It turns the
 * raw parameters into a RunActionsDataRequest with a JSON user input and, when credentials are
 * given, a credentials record whose password is passed through PowerShellUtils.ProtectPassword.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using Microsoft.PowerShell.Commands;

namespace ZalriVio.PowerShell.User.Cmdlets.Actions
{
    public class RunActionBase : SecuredZalriVioPSCmdlet
    {        
        public RunActionsDataRequest BuildRunActionsDataRequest(string userInput, string actionId,  string table, 
            string[] machineGuids, Credentials credentials)
        {
            string userInputJson = "{}";
            // A null or empty input becomes the empty JSON object, so UserInput is never blank.
            // For example, "" is sent as "{}", while any other text is passed through unchanged
            // and is not parsed.
            if (!string.IsNullOrEmpty(userInput))
            {
                userInputJson = userInput;                
            }

            return new RunActionsDataRequest
            {
                Inst = actionId,
                RequestTime = DateTime.UtcNow.Ticks,
                Table = table,
                Records = machineGuids,
                UserInput = userInputJson,
                Credentials = GetCredentials(credentials)
            };
        }
       
        private CredentialsInfo GetCredentials(Credentials credentials)
        {
            try
            {
                // Without credentials the request carries null Credentials.
                if (credentials == null)
                    return null;

                return new CredentialsInfo
                {
                    saved = credentials.Saved,
                    keyId = credentials.KeyId,
                    domain = credentials.Domain,
                    user = credentials.User,
                    cypher = PowerShellUtils.ProtectPassword(credentials.Password)
                };
            }
            catch
            {
            }
            return null;
            
        }

      

        protected override void WriteSuccessMessage()
        {
        }


     
    }
}
