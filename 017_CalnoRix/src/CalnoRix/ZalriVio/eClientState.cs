/*
 * Connection state of a client, exposed as a data contract. EnumMember without a Value serializes
 * each member by its name, so renaming one changes what goes over the wire. The numbers follow
 * declaration order, from Disconnected = 0 up to Different_Agent_Console_Version = 16.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{
	[DataContract()  ]
	public enum eClientState
    {
        [EnumMember()]
		Disconnected,
        [EnumMember()]
        Pending,
        [EnumMember()]
        Resolving,
        [EnumMember()]
        Pinging,
        [EnumMember()]
        TestingRPC,
        [EnumMember()]
        TestingWMI,
        [EnumMember()]
        StartingAgent,
        [EnumMember()]
        Connecting,
        [EnumMember()]
        Loading,
        [EnumMember()]
        Ready,
        [EnumMember()] 
        Error,
        [EnumMember()]
        UpgradeNeeded,
        [EnumMember()]
        Unavailable,         
        [EnumMember()]
        Deploying,
        [EnumMember()]
        Connected,    
        [EnumMember()]
        AgentControl,
        [EnumMember()] 
        Different_Agent_Console_Version

    }
}
