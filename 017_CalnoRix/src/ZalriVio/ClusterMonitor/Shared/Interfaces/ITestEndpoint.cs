/*
 * WCF contract named as a test endpoint. It reads and changes networking options selected by an
 * int type, and faults a service by relative path. The file also holds eNodeState, whose members
 * serialize by name: Disconnected, Ready and ReJoin.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [ServiceContract]
    [TokensIgnore]
    [IgnoreInterception]
    public interface ITestEndpoint
    {
        [OperationContract]
        NetworkingOptions GetNetworkingOptions(int type);

        [OperationContract]
        void SetNetworkingOptions(int type, NetworkingOptions options);

        [OperationContract]
        void FaultService(string relPath);
    }


    [DataContract()]
    public enum eNodeState
    {
        [EnumMember()]
        Disconnected,
        [EnumMember()]
        Ready,
        [EnumMember()]
        ReJoin
    }

    

}
