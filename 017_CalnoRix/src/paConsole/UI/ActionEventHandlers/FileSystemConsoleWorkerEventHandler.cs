/*
 * Console event handler with no UI. Once an action finishes, it hands the action to the
 * FileSystemProviderFactory stored under "FileSystemFactory" through GetResponse; if nothing of
 * that type is stored, the completion is ignored.
 */
using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers
{
    public class FileSystemConsoleWorkerEventHandler : ActionEventHandler
    {
        public FileSystemConsoleWorkerEventHandler()
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            FileSystemProviderFactory factory = InstructionFactory.CreateFactory().GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;
            if (factory == null) return;
            bool success = factory.GetResponse(oAction);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
