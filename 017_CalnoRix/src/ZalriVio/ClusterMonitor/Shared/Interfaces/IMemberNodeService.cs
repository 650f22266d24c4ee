/*
 * WCF contract each member node exposes. It receives LicenseWasCrossed notices, returns its
 * current master claim, and accepts a challenge with another claim. Both claim operations use
 * protobuf-net serialization.
 */
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [ServiceContract]
    public interface IMemberNodeService
    {
        [OperationContract]
        void LicenseWasCrossed(LicenseCrossedRequest crossedLicense);
        [OperationContract]
        [ProtoBehavior]
        MasterClaim GetMasterPerception();
        [ProtoBehavior]
        [OperationContract]
        void ChallengeMasterPerception(MasterClaim claim);
    }
}
