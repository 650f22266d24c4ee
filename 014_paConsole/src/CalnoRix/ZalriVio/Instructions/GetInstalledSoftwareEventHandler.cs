namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Loader handler for getting the installed software
    /// </summary>
    public class GetInstalledSoftwareEventHandler : InstalledSoftwareControllerWorkerEventHandler
    {
        /// <summary>
        /// All properties and behavior come from the base worker handler.
        /// </summary>
        public GetInstalledSoftwareEventHandler()
        {
        }
    }
}
