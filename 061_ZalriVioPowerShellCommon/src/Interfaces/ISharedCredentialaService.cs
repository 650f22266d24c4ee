/*
 * WCF contract for shared credentials: adding, listing and removing them, and changing a password,
 * with removal and password changes addressed by a key string. The new password is passed as a
 * ProtectedString, not a plain string.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.NortaLor;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface ISharedCredentialaService : IPowershellService
    {
        [OperationContract]
        SharedCredentials AddCredentials(AddSharedCredentialsRequest request);

        [OperationContract]
        void RemoveCredentials(string key);

        [OperationContract]
        void UpdateCredentialsPassword(string key, ProtectedString newPassword);

        [OperationContract]
        List<SharedCredentials> ListCredentials();
    }
}
