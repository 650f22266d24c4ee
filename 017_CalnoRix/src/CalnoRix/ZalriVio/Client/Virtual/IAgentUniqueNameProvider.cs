/*
 * Declares turning a source agent name into an agent name string.
 */
namespace CalnoRix.ZalriVio.Client.Virtual
{
    public interface IAgentUniqueNameProvider
    {
        string GetAgentName(string sourceAgentName);
    }
}
