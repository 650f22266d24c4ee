/*
 * Binding list of store items with shortcuts that sort newest first by LastModified or
 * most-downloaded first by DownloadCount, using the base ApplySort by property name.
 */
using CalnoRix.Collections;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI 
{
    public class SBAStoreDataSource : sxSortableBindingList<SBAStoreItem>
    {
        public SBAStoreDataSource() : base() 
        {

        }

        public void SortByDate()
        {
            base.ApplySort("LastModified", ListSortDirection.Descending);
        }

        public void SortByPopularity()
        {
            base.ApplySort("DownloadCount", ListSortDirection.Descending);
        }
        /// <summary>
        /// Reports no sort descriptions and no advanced sorting.
        /// </summary>
        public ListSortDescriptionCollection SortDescriptions 
        {
            get { return null; }
        }

        public bool SupportsAdvancedSorting
        {
            get { return false; }
        }

    }
}
