/*
 * Units for memory values in filters: Kb, Mb and Gb, numbered 0 to 2.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.PropertyValueNodes
{
    public enum MemoryUnit
    {
        Kb,
        Mb,
        Gb,
    }
}
