/*
 * When a file-system action completes, looks up the stored FileSystemProviderFactory and passes it
 * the finished action as its response. The handler has no UI component.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;

namespace paConsole.UI.ActionEventHandlers
{
    public class FileSystemConsoleWorkerEventHandler : ActionEventHandler
    {

        public FileSystemConsoleWorkerEventHandler()
        {
        }
        public override void OnActionDone(paAction oAction)
        {
            // find the controller
            var theFactory = InstructionFactory.CreateFactory().GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;
            // If nothing is stored under that key, or the stored object is another type, the
            // response is dropped without notice.
            if (theFactory == null) return;

            // tell the controller about the response              
            theFactory.GetResponse(oAction);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }


    }

}
