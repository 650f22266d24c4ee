/*
 * Plain response carrying only the added account's Upn.
 */
namespace ZalriVio.PowerShell.Common.Contract.UmShadowAccounts
{
    public class AddAccountPsResponse
    {
        public string Upn { get; set; }
    }
}
