
/*
 * Traverses the Target graph from each source record and concatenates every result in source
 * order.
 */
namespace CalnoRix.ZalriVio.Client.Records.Graph;

public abstract partial class RelationHop
{
    public async Task<List<T>> GetAll<T>(IEnumerable<paRecord> source, Traversal traversal, QueryOperationHandler handler)
    {
        var result = new List<T>();

        foreach (var h in source)
        {
            // Each hop is awaited before the next starts, and an empty source returns an empty
            // list.
            var sub = await Target.TraverseAsync<T>(traversal.Hop(h), handler);

            result.AddRange(sub);
        }
        return result;
    }
}
