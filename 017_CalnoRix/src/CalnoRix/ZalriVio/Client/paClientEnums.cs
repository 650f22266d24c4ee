/*
 * Integer-coded enums for computer types and default run actions.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum ComputerType
    {
        AgentBase = 0,
        Linux = 1,
        LinuxAgentBase = 2,
    }

    public enum DefaultRunAction
    {
        AskTheUser = 0,
        RunTheAction = 1,
        DefaultDrillDown = 2,
    }
}
