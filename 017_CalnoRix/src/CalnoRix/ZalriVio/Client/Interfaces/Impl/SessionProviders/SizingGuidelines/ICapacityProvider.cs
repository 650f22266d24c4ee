/*
 * Computes a float node capacity from an int cpu value and a double memory value.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines
{
    public interface ICapacityProvider
    {
        float GetNodeCapacity(int cpu, double memory);
    }
}
