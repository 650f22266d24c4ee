/*
 * Implements IUploaderInfo by forwarding every request to another IUploaderInfo supplied at
 * construction.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace A
{
    internal class JJB : IUploaderInfo
    {
        private IUploaderInfo innerUploaderInfo;

        public JJB(IUploaderInfo uploaderInfo)
        {
            innerUploaderInfo = uploaderInfo;
        }

        public UploaderInfo UploaderInfo()
        {
            // Returns exactly what the inner instance returns.
            return innerUploaderInfo.UploaderInfo();
        }
    }
}
