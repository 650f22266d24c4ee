/*
 * Adds one shared credential through the configuration service, which is cast to
 * ISharedCredentialaService for the call. The parameters are checked first by
 * ValidateAndPrepareCredentials. They are then mapped into an AddSharedCredentialsRequest whose
 * fields depend on IsCloud: cloud entries use ClientId and SecretKey with a "." domain, and the
 * others use User, Password and Domain. The service's result is written to the pipeline.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.NortaLor;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.NortaLor
{
    /// <summary>
    /// <para type="synopsis">Add shared credentials.</para>
    /// <para type="description">Adds shared credentials.</para>
    /// </summary>
    /// <example>
    ///   <code>Add-NortaLor -User joedoe -Password password -Domain mydomain -FriendlyName my_cred -SiteName my_site</code>
    ///   <para>Adds shared credentials for the specified site.</para>
    /// </example>
    [Cmdlet(VerbsCommon.Add, "NortaLor")]
    public class AddNortaLor : ZalriVioPSCmdlet
    {
        #region [ Parameters ]

        [Parameter(Mandatory = false, Position = 1)]
        public string User { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public System.Security.SecureString Password { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string Domain { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public string FriendlyName { get; set; }

        [Parameter(Mandatory = false, Position = 6)]
        public string ClientId { get; set; }

        [Parameter(Mandatory = false, Position = 7)]
        public System.Security.SecureString SecretKey { get; set; }

        [Parameter(Mandatory = false, Position = 8)]
        public SwitchParameter IsCloud { get; set; }

        [Parameter(Mandatory = false, Position = 9)]
        public SwitchParameter ShareWithUser { get; set; }

        /// <summary>
        /// Validation reads this only when IsCloud is present, but it is copied into the request in
        /// both modes, as the enum's default value when omitted.
        /// </summary>
        [Parameter(Mandatory = false, Position = 10)]
        public CloudCredentialType CloudCredentialType { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            // Runs before InvokeServiceMethod is entered, so argument errors surface as
            // ArgumentException ahead of any service work.
            ValidateAndPrepareCredentials();

            InvokeServiceMethod(
                (IConfigurationService svc) =>
                {
                    var isCloud = IsCloud.IsPresent;
                    // Cloud credentials take their secret from SecretKey and ignore Password; for
                    // UserAssignedMI both are null after validation, so the request carries a null
                    // password.
                    var secret = isCloud ? SecretKey : Password;
                    // SiteName and FriendlyName pass through without any check and may be null.
                    var request = new AddSharedCredentialsRequest()
                    {
                        Credentials = new SharedCredentials()
                        {
                            UserName = isCloud ? ClientId : User,
                            Password = secret == null ? null :  ProtectedString.FromSecureString(secret),
                            Domain = isCloud ? "." : Domain,
                            SiteName = SiteName,
                            FriendlyName = FriendlyName,
                            IsCloud = isCloud,
                            IsSharedWithUser = ShareWithUser.IsPresent,
                            CloudCredentialType = CloudCredentialType,
                        }
                    };

                    // The configuration service is cast at run time; an object that does not
                    // implement ISharedCredentialaService makes this throw InvalidCastException.
                    var result = ((ISharedCredentialaService)svc).AddCredentials(request);
                    WriteObject(result);
                });
        }

        /// <summary>
        /// Enforces the required set per mode. Non-cloud needs User, Password and Domain. Cloud
        /// UserAssignedMI needs ClientId and forbids both SecretKey and Password. Every other cloud
        /// type needs ClientId and SecretKey. Only null is tested, so empty strings pass.
        /// </summary>
        private void ValidateAndPrepareCredentials()
        {
            if (!IsCloud.IsPresent)
            {
                if (User == null || Password == null || Domain == null)
                {
                    throw new ArgumentException("User, Password and Domain are required for Shared credentials");
                }
            }
            else
            {
                if (CloudCredentialType == CloudCredentialType.UserAssignedMI)
                {
                    if (ClientId == null)
                    {
                        throw new ArgumentException("ClientId is required for UserAssignedMI Cloud credentials");
                    }
                    // Password is rejected here too, because the cloud mapping above would
                    // otherwise drop it without notice.
                    if (SecretKey != null || Password != null)
                    {
                        throw new ArgumentException("Password cannot be set for UserAssignedMI credentials type.");
                    }
                }
                else
                {
                    // Password is not tested in this branch; if it is given next to ClientId and
                    // SecretKey, it is simply not used.
                    if (ClientId == null || SecretKey == null)
                    {
                        throw new ArgumentException("ClientId and SecretKey are required for Cloud credentials");
                    }
                }
            }
        }

        /// <summary>
        /// Empty override; the result object written in ProcessRecord is the only output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
