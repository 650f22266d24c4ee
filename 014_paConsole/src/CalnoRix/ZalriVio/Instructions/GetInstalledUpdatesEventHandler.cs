namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Loader handler for getting the installed updates
    /// </summary>
    public class GetInstalledUpdatesEventHandler : InstalledSoftwareControllerWorkerEventHandler
    {
        /// <summary>
        /// All properties and behavior come from the base worker handler.
        /// </summary>
        public GetInstalledUpdatesEventHandler()
        {
        }
    }
}
