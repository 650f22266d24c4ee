using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.NortaLor
{
    /// <summary>
    /// <para type="synopsis">List shared credentials.</para>
    /// <para type="description">List shared credentials.</para>
    /// </summary>
    /// <example>
    ///   <code>Get-CUSystemCredentials</code>
    ///   <para>List shared credentials.</para>
    /// </example>
    [Cmdlet(VerbsCommon.Get, "CUSystemCredentials")]
    public class GetNortaLor : ZalriVioPSCmdlet
    {
        #region [ Parameters ]

        /// <summary>
        /// When set, only the first credential whose key matches, ignoring case, is written, or
        /// null if none match.
        /// </summary>
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Key { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                (IConfigurationService service) =>
                {
                    // The whole list is always fetched; filtering by key happens on the client.
                    var creds = ((ISharedCredentialaService)service).ListCredentials();
                    if (!string.IsNullOrEmpty(Key))
                    {
                        WriteObject(creds.Where(c => 0 == string.Compare(c.Key, Key, true)).FirstOrDefault());
                    }
                    else
                    {
                        WriteObject(creds);
                    }
                }
            );
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    /// <summary>
    /// <para type="synopsis">Remove shared credentials.</para>
    /// <para type="description">Removes shared credentials.</para>
    /// </summary>
    /// <example>
    ///   <code>Remove-NortaLor -Key 97</code>
    ///   <para>Remove shared credentials.</para>
    /// </example>
    [Cmdlet(VerbsCommon.Remove, "NortaLor")]
    public class RemoveNortaLor : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Key { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                (IConfigurationService service) =>
                {
                    ((ISharedCredentialaService)service).RemoveCredentials(Key);
                    // Written straight to the console, not the pipeline, so the message cannot be
                    // captured or piped.
                    System.Console.WriteLine($"Shared Credentials with key {Key} were successfully removed");
                }
            );
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    /// <summary>
    /// <para type="synopsis">Changes a shared credentials password.</para>
    /// <para type="description">Changes a shared credentials password.</para>
    /// </summary>
    /// <example>
    ///   <code>Set-NortaLorPassword -Key 117 -NewPassword password</code>
    ///   <para>Changes the shared credentials password for the specified key.</para>
    /// </example>
    [Cmdlet(VerbsCommon.Set, "NortaLorPassword")]
    public class SetNortaLorPassword : ZalriVioPSCmdlet
    {
        #region [ Parameters ]

        /// <summary>
        /// Both parameters bind from pipeline property names, so objects carrying Key and
        /// NewPassword can be piped in.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Key { get; set; }
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public System.Security.SecureString NewPassword { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                (IConfigurationService service) =>
                {
                    ((ISharedCredentialaService)service).UpdateCredentialsPassword(Key, ProtectedString.FromSecureString(NewPassword));
                    // Written to the console, not the pipeline, as in Remove-NortaLor.
                    System.Console.WriteLine($"Password for Shared Credentials with key {Key} was successfully changed");
                }
            );
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
