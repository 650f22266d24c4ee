/*
 * Declares a WCF contract that activates a user account from an ActivateUserRequest.
 */
using System.ServiceModel;

namespace LibUserManagement.WSClients
{
    [ServiceContract]
    public interface IUserActivator
    {
        [OperationContract]
        UserManagement.DataContracts.ActivateUserResponse ActivateAccount(UserManagement.DataContracts.ActivateUserRequest request);
    }
}
