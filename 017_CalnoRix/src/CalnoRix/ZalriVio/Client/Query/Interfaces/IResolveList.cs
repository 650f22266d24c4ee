/*
 * Clears and starts a resolve, optionally for a Linux DC, and exposes the selected and filtered
 * machine collections.
 */
namespace CalnoRix.ZalriVio.Client.Query.Interfaces
{
    public interface IResolveList
    {
        void Clear();
        void Start(bool isLinuxDC = false);
        ResultMachineInfoCollection SelectedMachines { get; }
        ResultMachineInfoCollection FilteredMachines { get; }
    }
}
