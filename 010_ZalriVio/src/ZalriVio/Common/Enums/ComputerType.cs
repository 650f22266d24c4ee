/*
 * Computer kinds: AgentBase 0, Linux 1, LinuxAgentBase 2.
 */
namespace ZalriVio.Common.Enums
{
    public enum ComputerType
    {
        AgentBase,
        Linux,
        LinuxAgentBase
    }
}
