/*
 * Declares the contract for turning an instance type name into CPU and memory figures.
 */
namespace AWSAccessor
{
    public interface ICPUandMemoryGetter
    {
        void GetCPUNMemory(string type, out int cpu, out double memory);
    }
}
