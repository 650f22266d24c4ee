/*
 * Sorter kinds with a single Default entry, and a sorter that orders a NodeCollection ascending
 * and returns nothing.
 */
using DevComponents.AdvTree;


namespace paConsole.UI.Sorters.NodeCollectionSort
{
    public enum NodeCollectionSorterTypes
    {
        Default
    }
    public interface INodeCollectionSorter
    {
        void SortNodeCollectionAscending(NodeCollection root);
    }
}
