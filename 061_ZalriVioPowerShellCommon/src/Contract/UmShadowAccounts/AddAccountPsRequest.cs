/*
 * Plain request object for adding an account, holding identity strings and first and last names.
 * It has no serialization attributes.
 */
namespace ZalriVio.PowerShell.Common.Contract.UmShadowAccounts
{
    public class AddAccountPsRequest
    {
        public string Upn { get; set; }

        public string Email { get; set; }

        public string SamAccountName { get; set; }

        public string UserDnsDomain { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
