/*
 * Downloads a list of cloud requests, flagged as a background operation or not.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public interface ISBARemediator
    {
        void DownloadItems(List<SBACloudRequest> requests, bool isBackgroundOperation);
    }
}
