// Stands in for the Windows Firewall type library (NetFwTypeLib COM interop): the firewall
// manager, policy, profile, open ports and authorized applications, with the members the project
// calls. The objects come from the firewall's COM server by class id; where no such server exists
// creating them fails, and the callers report that as a firewall error.
using System.Collections;

namespace NetFwTypeLib
{
    public enum NET_FW_IP_VERSION_
    {
        NET_FW_IP_VERSION_V4 = 0,
        NET_FW_IP_VERSION_V6 = 1,
        NET_FW_IP_VERSION_ANY = 2,
        NET_FW_IP_VERSION_MAX = 3,
    }

    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17,
        NET_FW_IP_PROTOCOL_ANY = 256,
    }

    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL = 0,
        NET_FW_SCOPE_LOCAL_SUBNET = 1,
        NET_FW_SCOPE_CUSTOM = 2,
        NET_FW_SCOPE_MAX = 3,
    }

    public interface INetFwMgr
    {
        INetFwPolicy LocalPolicy { get; }
    }

    public interface INetFwPolicy
    {
        INetFwProfile CurrentProfile { get; }
    }

    public interface INetFwProfile
    {
        INetFwOpenPorts GloballyOpenPorts { get; }

        INetFwAuthorizedApplications AuthorizedApplications { get; }
    }

    public interface INetFwOpenPort
    {
        bool Enabled { get; set; }

        NET_FW_IP_VERSION_ IpVersion { get; set; }

        string Name { get; set; }

        int Port { get; set; }

        NET_FW_IP_PROTOCOL_ Protocol { get; set; }

        string RemoteAddresses { get; set; }

        NET_FW_SCOPE_ Scope { get; set; }
    }

    public interface INetFwOpenPorts : IEnumerable
    {
        void Add(INetFwOpenPort port);

        void Remove(int portNumber, NET_FW_IP_PROTOCOL_ ipProtocol);
    }

    public interface INetFwAuthorizedApplication
    {
        bool Enabled { get; set; }

        NET_FW_IP_VERSION_ IpVersion { get; set; }

        string Name { get; set; }

        string ProcessImageFileName { get; set; }

        string RemoteAddresses { get; set; }

        NET_FW_SCOPE_ Scope { get; set; }
    }

    public interface INetFwAuthorizedApplications : IEnumerable
    {
        void Add(INetFwAuthorizedApplication app);

        void Remove(string imageFileName);
    }
}
