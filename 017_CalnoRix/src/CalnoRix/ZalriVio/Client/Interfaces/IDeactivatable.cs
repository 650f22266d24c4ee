/*
 * Single-method contract for types that can be deactivated.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IDeactivatable
    {
        void Deactivate();
    }
}
