using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration {
    /// <summary>
    /// Collection of CfgElementUpdate items. The class impement set of apllity methods for
    /// processing the collection CfgElementUpdate items. 
    /// </summary>
    [CollectionDataContract]
    public class ElementsUpdateCollection : System.Collections.ObjectModel.Collection<ConfigurationElementUpdate>, IProtectedDataHolder {

        #region -- Ctor --
        public ElementsUpdateCollection() {
            
        }
        #endregion

        /// <summary>
        /// Sorta items so they the elements which are update
        /// will be order so the updates processing from hte first
        /// to the last will keep the objcets accessibilty trough 
        /// reference.
        /// 
        /// So newly added element will be ordered before element that is added
        /// to.
        /// </summary>
        public List<ConfigurationElementUpdate> SortByTreeOrder() {
            return SortByTreeOrder(false);
        }

        #region -- Tree business --

        /// <summary>
        /// Builds a tree whose parent links come from path prefixes; relies on the depth-first sort
        /// so every parent is already indexed before its children.
        /// </summary>
        internal List<ConfigurationElementUpdate> SortByTreeOrder(out Tree<ConfigurationElementUpdate> tree) {

            tree = new Tree<ConfigurationElementUpdate>();

            //ok start working ... 
            List<ConfigurationElementUpdate> returnList = this.SortByTreeOrder(false);

            //now since we have resut in order, we can quite quickly build the model ...
            var d = new Dictionary<string, ConfigurationElementUpdate>();
            foreach (var item in returnList)
            {
                // Keys are lower-cased, so paths differing only in case map to one node; only the
                // first update per path enters the tree, later ones for the same path are skipped.
                var key = item.ElementPath.ToLower();
                if (!d.ContainsKey(key))
                {
                    d[key] = item;
                    var key2 = ConfigurationPath.GetParentPath(key);
                    ConfigurationElementUpdate parentItem = null;
                    // A missing parent leaves parentItem null, and the item is added as a root.
                    d.TryGetValue(key2, out parentItem);
                    var n = tree.AddNode(parentItem, item);
                }
            }
            return returnList;
        }
        /// <summary>
        /// Returns a sorted copy; the collection itself keeps its order. Order is tree depth, then
        /// path (culture-sensitive, case as stored), then numeric UpdateType.
        /// </summary>
        public List<ConfigurationElementUpdate> SortByTreeOrder(bool buildTree) {
            List<ConfigurationElementUpdate> returnList = new List<ConfigurationElementUpdate>();
            returnList.AddRange(this);
            returnList.Sort((n1, n2) => {

                //Compare order items by the order ... 
                var l1 = ConfigurationPath.GetTreePathLevel(n1.ElementPath);
                var l2 = ConfigurationPath.GetTreePathLevel(n2.ElementPath);
                int r = l1.CompareTo(l2);
                if (r == 0) {
                    //epth level of both elements is the same
                    r = Convert.ToString(n1.ElementPath).CompareTo(n2.ElementPath);

                    //path are identical !
                    if (r == 0) {
                        // Tie-break by the enum's integer value, e.g. two updates of the same path
                        // come out in ascending UpdateType.
                        int t1 = Convert.ToInt32(n1.UpdateType);
                        int t2 = Convert.ToInt32(n2.UpdateType);
                        r= t1.CompareTo(t2);
                    }
                }
                return r;
            });

            // Attaches each element to its parent's Children list in place, mutating the element
            // objects. Updates without an Element are skipped, so their descendants find no parent
            // and stay unattached.
            if (buildTree) {
                //We expect the the childs follows parens ...
                Dictionary<string, ConfigurationElement> idx = new Dictionary<string, ConfigurationElement>();
                foreach (var item in returnList) {
                    if (item.Element != null) {
                        string p = item.ElementPath.ToLower();
                        if (!idx.ContainsKey(p)) {
                            idx[p] = item.Element;
                            var key2 = ConfigurationPath.GetParentPath(p);
                            ConfigurationElement parentItem;
                            if (idx.TryGetValue(key2, out parentItem)) {
                                // Running this twice on the same elements adds children a second
                                // time.
                                parentItem.Children.Add(item.Element);
                            }
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// builds tree of element updates ...
        /// </summary>
        /// <returns></returns>
        public Tree<ConfigurationElementUpdate> GetTree() {
            Tree<ConfigurationElementUpdate> tree;
            var list = this.SortByTreeOrder(out tree);
            return tree;
        }
        #endregion 
        #region -- AN IPrptectedData --

        /// <summary>
        /// Prepare data fro network transmision ...
        /// </summary>
        /// <param name="renderer"></param>
        public void PrepareForSubmission(IDataRenderProvider renderer) {
            // Each item handles its own protected values; the collection adds no ordering or
            // filtering.
            foreach (var item in this) {
                item.PrepareForSubmission(renderer);
            }
        }

        public void ParseProtectedData(IDataRenderProvider renderer) {
            foreach (var item in this) {
                item.ParseProtectedData(renderer);
            }
        }
        #endregion 
    }
}
