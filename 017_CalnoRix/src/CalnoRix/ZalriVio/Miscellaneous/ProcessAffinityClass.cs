using System;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Miscellaneous
{
    /// <summary>
    /// A process's processor affinity: the mask of the processors it may run on, with the number
    /// of processors of its machine (so the mask can be shown and checked against it).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public struct ProcessAffinityClass
    {
        [ProtoMember(1)]
        private ulong _affinity;
        [ProtoMember(2)]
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
