/*
 * Invalidates cached stress state when a folder record or a column limit changes.
 */
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Changes the stress configuration of records property/folder
    /// </summary>
    public interface IRecordsStressConfigurationAdapter
    {
        /// <summary>
        /// The change argument says which folder stress cache change applies.
        /// </summary>
        void InvalidateFolderStress(paTreeContainerEntityRecord record, FolderStressCacheChanges change);
        /// <summary>
        /// Invalidates stress boundaries for a changed column limit configuration item.
        /// </summary>
        void InvalidateStressBoundaryChanged(ColumnsLimitConfigurationItemModel columnLimit);
    }
}
