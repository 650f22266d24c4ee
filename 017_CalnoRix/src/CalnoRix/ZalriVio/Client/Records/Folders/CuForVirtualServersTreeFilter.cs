/*
 * A tree filter for virtual-server views: it skips XD site and XD folder items, accepts every
 * extension connection, and treats no record id as assigned.
 */
using CalnoRix.ZalriVio.Client.InformationSources;

namespace CalnoRix.ZalriVio.Client.Records.Folders
{
    public class CuForVirtualServersTreeFilter : ITreeFilter
    {
        public CuForVirtualServersTreeFilter()
        {
        }

        #region ITreeFilter Members

        public bool ShouldCreateRecord(cuTreeItem item)
        {
            // Only these two item types are rejected; every other type gets a record.
            if (item.eType == eItemType.XDSite ||
                item.eType == eItemType.XDFolder)
                return false;

            return true;
        }

        public bool IsExtensionConnectionAssigned(IExtensionConnectionRecord conn)
        {
            return true;
        }

        public bool IsRecordAssigned(string recordID)
        {
            return false;
        }

        #endregion
    }
}
