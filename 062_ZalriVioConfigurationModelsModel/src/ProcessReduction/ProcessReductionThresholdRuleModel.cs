/*
 * Four resource thresholds, for CPU, RAM and disk IOPS, plus a consistency duration in seconds,
 * set once and compared by value. The typed Equals and GetHashCode both use all four numbers. The
 * object overload adds null, reference and exact-type checks before calling the typed Equals.
 * GetKey returns an empty string for every instance.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.ProcessReduction
{
    public class ProcessReductionThresholdRuleModel : ICoreKeyedModel, IEquatable<ProcessReductionThresholdRuleModel>
    {
        private readonly int _cpu;
        private readonly long _ram;
        private readonly int _diskIops;
        private readonly int _consistencyDurationInSeconds;

        /// <summary>
        /// The arguments are stored with no range checks, so zero or negative thresholds are kept
        /// as given.
        /// </summary>
        public ProcessReductionThresholdRuleModel(int cpu, long ram, int diskIops, int consistencyDurationInSeconds)
        {
            _cpu = cpu;
            _ram = ram;
            _diskIops = diskIops;
            _consistencyDurationInSeconds = consistencyDurationInSeconds;
        }

        public int CPU => _cpu;
        public long RAM => _ram;
        public int DiskIOPS => _diskIops;
        public int ConsistencyDurationInSeconds => _consistencyDurationInSeconds;

        /// <summary>
        /// The RAM default is computed in int arithmetic, as 1024 × 1024 × 100 = 104,857,600, and
        /// then widened to long; CPU defaults to 1, disk IOPS to 10, and the duration to 10
        /// seconds.
        /// </summary>
        public static ProcessReductionThresholdRuleModel Default => new ProcessReductionThresholdRuleModel(1, 1024 * 1024 * 100, 10, 10);

        public bool Equals(ProcessReductionThresholdRuleModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return CPU == other.CPU &&
                   RAM == other.RAM && 
                   DiskIOPS == other.DiskIOPS &&
                   ConsistencyDurationInSeconds == other.ConsistencyDurationInSeconds;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact-type check keeps an instance of a derived type from equaling this type
            // through the object overload.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ProcessReductionThresholdRuleModel)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For the default values, 1 × 397 = 397 (0x18D), and RAM's hash is 104,857,600
                // (0x6400000); the two share no bits, so the XOR gives 104,857,997 before DiskIOPS
                // and the duration are folded in.
                var hashCode = ((CPU * 397) ^ RAM.GetHashCode());
                hashCode = (hashCode * 397) ^ DiskIOPS;
                hashCode = (hashCode * 397) ^ ConsistencyDurationInSeconds;
                return hashCode;
            }
        }

        /// <summary>
        /// Every instance returns the same key, so the key cannot tell two rules apart.
        /// </summary>
        public string GetKey() => string.Empty;
    }
}
