/*
 * Empty class marked as implicitly used, with no members or behavior.
 */
namespace CalnoRix.ZalriVio.Client.Records.Graph;

[UsedImplicitly]
public class GraphBuilder
{
}
