/*
 * A counter that shows its current value formatted by MemorySize.ToMemoryFormat.
 */
using CalnoRix.ZalriVio.Common;

namespace FolderTreeSync
{
    internal class MemorySizePerfCounter : CalnoRix.ZalriVio.Performance.PerfCounter
    {
        public override string ToString() => MemorySize.ToMemoryFormat(fCurrentValue);
    }
}
