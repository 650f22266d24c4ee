/*
 * Per-account listing entry with the add request's identity fields but without FirstName and
 * LastName.
 */
namespace ZalriVio.PowerShell.Common.Contract.UmShadowAccounts
{
    public class ListAccountsPsResponse
    {
        public string Upn { get; set; }

        public string Email { get; set; }

        public string SamAccountName { get; set; }

        public string UserDnsDomain { get; set; }
    }
}
