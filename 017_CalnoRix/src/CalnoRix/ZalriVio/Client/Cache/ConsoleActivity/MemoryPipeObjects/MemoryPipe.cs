using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.MemoryPipeObjects
{
    /// <summary>
    /// Texts kept in memory, each in its own block, until their block is removed. A removed or
    /// unknown block reads as null.
    /// </summary>
    public class MemoryPipe
    {
        private readonly Dictionary<long, string> _blocks = new Dictionary<long, string>();
        private long _lastBlockId;

        public PipePtr Insert(string text)
        {
            lock (_blocks)
            {
                var ptr = new PipePtr(++_lastBlockId);
                _blocks[ptr.BlockId] = text;
                return ptr;
            }
        }

        public string Query(PipePtr ptr)
        {
            lock (_blocks)
            {
                return ptr != null && _blocks.TryGetValue(ptr.BlockId, out var text) ? text : null;
            }
        }

        public void Remove(long blockId)
        {
            lock (_blocks)
            {
                _blocks.Remove(blockId);
            }
        }
    }
}
