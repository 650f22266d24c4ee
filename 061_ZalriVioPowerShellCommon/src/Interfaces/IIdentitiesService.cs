/*
 * WCF contract that lists DEX users as an array of PrincipleDescriptor; it also inherits the
 * IsAlive check.
 */
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IIdentitiesService : IPowershellService
    {
        [OperationContract]
        PrincipleDescriptor[] GetDEXUsers();
    }
}
