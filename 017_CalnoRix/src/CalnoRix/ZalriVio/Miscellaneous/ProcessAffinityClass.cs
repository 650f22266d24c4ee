using System;

namespace CalnoRix.ZalriVio.Miscellaneous
{
    /// <summary>
    /// A process's processor affinity: the mask of the processors it may run on, with the number
    /// of processors of its machine (so the mask can be shown and checked against it).
    /// </summary>
    [Serializable]
    public struct ProcessAffinityClass
    {
        private ulong _affinity;
        private int _processorsCount;

        public ulong GetAffinity() => _affinity;

        public void SetAffinity(ulong affinity)
        {
            _affinity = affinity;
        }

        public int GetProcessorCount() => _processorsCount;

        public void SetProcessorsCount(int processorsCount)
        {
            _processorsCount = processorsCount;
        }
    }
}
