/*
 * Holds one CPU count and one memory size as a mutable pair, used as the lookup table's value
 * type.
 */
using System;

namespace AWSAccessor.CpuMemoryGetters
{
    public class CpuNMemoryPair
    {
        public CpuNMemoryPair(int cpu, double memory)
        {
            Cpu = cpu;
            Memory = memory;            
        }

        public int Cpu { get; set; }
        public double Memory { get; set; }
    }
}
