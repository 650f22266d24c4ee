/*
 * Lets the user pick computers in a dialog and adds each selected one to a chosen folder of the
 * console tree as an agent-based machine item. The console's UI manager is taken from the
 * instruction factory's stored objects and supplies the folder tree, hidden machines, cluster
 * sites and update dispatcher. The two action callbacks do nothing, so all the work is in
 * ShowNewComputers.
 */
using CalnoRix.ZalriVio.WindowsManager;
using paConsole.UI;
using paConsole.UI.Wizards;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using System.Windows.Forms;
using ZalriVio.Common.Enums.RootFolder;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Instructions
{
    public class AddMachineExtensionUIHandler : ConsoleUIHandlerBase, IAddMachineExtensionUIHandler
    {
        public AddMachineExtensionUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }


        /// <summary>
        /// The computers string goes to the selection dialog unchanged, and the dialog's Init
        /// decides how it is read.
        /// </summary>
        public void ShowNewComputers(string computers)
        {
            var uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
            // Returns silently when no object is stored under "uiManager" or when the stored
            // object is not a ZalriVioUIManager.
            if (uiManager == null)
            {
                return;
            }

            using (var frm = new frmSelectComputers())
            {
                frm.Init(uiManager, uiManager.Engine.FolderTree.RootFolder, uiManager.Engine.FolderTree.HiddenMachines,
                    computers,
                    uiManager.Engine.ClusterSitesComponent.ClusterSites, false, null, null);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    var updateService = uiManager.Engine.TreeItemUpdateDispatcher;
                    // All selected computers go into one batch, so they are submitted together by
                    // a single SubmitChanges call after the loop. Cancelling the dialog submits
                    // nothing.
                    var batch = updateService.InitializeUpdate();
                    foreach (var computer in frm.SelectedComputers)
                    {
                        batch.AddFolderItem(frm.SelectedFolder.TreeItemConfiguration, (cuTreeItem)computer.CreateConfigObject(global::ZalriVio.Common.Enums.ComputerType.AgentBase, null));
                    }
                    // Runs the submit on a thread-pool task and blocks until it ends.
                    // GetAwaiter().GetResult() rethrows the task's own exception rather than an
                    // AggregateException.
                    Task.Run(() => updateService.SubmitChanges(batch, false, null, false)).GetAwaiter().GetResult();
                }
            }
        }     
    }
}
