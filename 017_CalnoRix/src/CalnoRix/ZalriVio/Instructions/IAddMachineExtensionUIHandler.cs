/*
 * Single-method callback contract that receives the new computers as one string.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public interface IAddMachineExtensionUIHandler
    {
        void ShowNewComputers(string computers);
    }
}
