/*
 * WCF contract that adds an account from a request and lists accounts as an array of responses; it
 * also inherits IsAlive.
 */
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.UmShadowAccounts;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IUmShadowAccountsService : IPowershellService
    {
        [OperationContract]
        AddAccountPsResponse AddAccount(AddAccountPsRequest psRequest);

        [OperationContract]
        ListAccountsPsResponse[] ListAccounts();
    }
}
