/*
 * Focuses the main view on a record or a selected machine, or switches it to a home toolbar
 * operation's view.
 */
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Records;
using System.Windows.Forms;

namespace paConsole.UI.Views
{
    public interface IMainViewControl
    {
        void FocusOnRecord(paRecord oRecord);
        void FocusOnSelectedMachine(paMachineRecord oRecord);
        void SwitchView(eToolBarHomeOperations view);
    }
}
