/*
 * Estimates a node's capacity as the smaller of a CPU-count table value and the memory argument
 * multiplied by 125, rounded to a whole number.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines
{
    public class CapacityProvider : ICapacityProvider
    {
        private const float DEFAULT_BANDWITDH_PER_PC_IN_KBITS = 3000f;

        public CapacityProvider() { }
        public float GetNodeCapacity(int cpu, double memory)
        {
            float cpuBasedCapacity = GetCpuBasedCapacity(cpu);
            float bandwithForPc = GetBandwidthPerPc(memory);
            // A zero or negative product falls back to 3000, so memory 0 with 4 CPUs gives
            // min(2000, 3000) = 2000, while memory 10 with 4 CPUs gives min(2000, 1250) = 1250.
            if (bandwithForPc <= 0)
            {
                bandwithForPc = DEFAULT_BANDWITDH_PER_PC_IN_KBITS;
            }

            return (float)Math.Round(Math.Min(cpuBasedCapacity, bandwithForPc));
        }

        private float GetBandwidthPerPc(double networkBandwidthInMB /*in MBits/sec*/)
        {
            return Convert.ToSingle(networkBandwidthInMB * 125);
        }

        private float GetCpuBasedCapacity(int cpu)
        {
            // Counts 0, 6 and 7 map to 3000, while 8, anything above 8 and negative counts all get
            // 4000.
            switch (cpu)
            {
                case 0:
                    return DEFAULT_BANDWITDH_PER_PC_IN_KBITS;
                case 1:
                    return 300f;
                case 2:
                case 3:
                    return 1000f;
                case 4:
                case 5:
                    return 2000f;
                case 6:
                case 7:
                    return DEFAULT_BANDWITDH_PER_PC_IN_KBITS;
                case 8:
                default:
                    return 4000f;
            }
        }
    }
}
