/*
 * WCF contract for user membership. Role lookups and UPN existence checks each come in a
 * local-node and a suitable-node form and carry a correlation id. It also covers LDAP login and
 * UPN translation.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership
{
    [ServiceContract]
    public interface IUserMembershipService
    {
        [OperationContract]
        string[] GetUserRolesFromSuitableNode(string upn, string correlationId);

        [OperationContract]
        string[] GetUserRolesViaLocalNode(string upn, string correlationId);

        [OperationContract]
        bool IsUpnExistOnLocalNode(string upn, string correlationId);

        [OperationContract]
        bool IsUpnExistOnSuitableNode(string upn, string correlationId);

        /// <summary>
        /// Takes and returns request and response objects, unlike the lookups above that take
        /// strings.
        /// </summary>
        [OperationContract]
        LDAPLoginResponse PerformLDAPLogin(LDAPLoginRequest request);

        [OperationContract]
        TranslateNameResponse TranslateUPNToSamAccountName(TranslateNameRequest request);

    }
}
