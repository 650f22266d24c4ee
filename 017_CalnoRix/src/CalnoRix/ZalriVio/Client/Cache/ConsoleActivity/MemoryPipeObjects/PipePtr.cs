namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.MemoryPipeObjects
{
    /// <summary>Where a text stands in a memory pipe: the block that holds it.</summary>
    public class PipePtr
    {
        public PipePtr(long blockId)
        {
            BlockId = blockId;
        }

        public long BlockId { get; }
    }
}
