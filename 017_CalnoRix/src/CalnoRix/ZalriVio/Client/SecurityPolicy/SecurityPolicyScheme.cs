/*
 * Holds a tree of security policy scheme items. Top-level groups sit in a dictionary by Id, and
 * each group keeps its children in an ordered list plus an Id map for direct lookup. A lookup
 * tries exact Id matches first, then searches the subtree depth-first, ignoring case. Removing a
 * nested id finds the top-level groups that contain it and removes the item from each. A group
 * left with no children is then dropped. Each group guards its list and map with its own lock.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class SecurityPolicyGroupSchemeItem : SecurityPolicySchemeItem, IComparable<SecurityPolicyGroupSchemeItem>
    {
        /// <summary>
        /// Childrens keeps insertion order, and _Fast maps each Id to the latest item added with
        /// it; both change together under lockObj.
        /// </summary>
        private List<SecurityPolicySchemeItem> Childrens { get; set; }
        Dictionary<string, SecurityPolicySchemeItem> _Fast;
        object lockObj = new object();


        public SecurityPolicyGroupSchemeItem()
        {
            Childrens = new List<SecurityPolicySchemeItem>();
            _Fast = new Dictionary<string, SecurityPolicySchemeItem>();
        }

        public void AddItem(SecurityPolicySchemeItem item)
        {
            lock (lockObj)
            {
                Childrens.Add(item);
                // An item whose Id is already present is appended to the list again, while the map
                // now points to the newer item.
                _Fast[item.Id] = item;
            }
            
        }
        public void RemoveItem(SecurityPolicySchemeItem item)
        {
            lock(lockObj)
            {
                // The list removes by reference, while the map removes by Id, whichever item that
                // Id currently maps to.
                bool removed = Childrens.Remove(item);
                if (_Fast.ContainsKey(item.Id))
                    _Fast.Remove(item.Id);
               
            }
        }

        public void AddRangeItems(SecurityPolicySchemeItem[] securityPolicySchemeItems)
        {
            foreach (SecurityPolicySchemeItem item in securityPolicySchemeItems)
            {
                AddItem(item);
            }
        }

        /// <summary>
        /// The map lookup is case-sensitive and covers only direct children. On a miss, the list is
        /// scanned ignoring case, descending into child groups depth-first. For example, "Audit"
        /// hits the map for a child with Id "Audit", while "audit" misses the map and matches in
        /// the scan. Returns null when nothing in the subtree matches.
        /// </summary>
        public SecurityPolicySchemeItem GetItem(string id)
        {
            SecurityPolicySchemeItem searchItem;
            lock (lockObj)
            {
                if (_Fast.TryGetValue(id, out searchItem))
                    return searchItem;
            }
            foreach (var child in Childrens)
            {
                if (String.Compare(child.Id, id, ignoreCase: true) == 0)
                {
                    return child;
                }
                else if (child is SecurityPolicyGroupSchemeItem)
                {
                    searchItem = (child as SecurityPolicyGroupSchemeItem).GetItem(id);
                    if (searchItem != null)
                        return searchItem;
                }
            }
            return null;
        }
        public int CompareTo(SecurityPolicyGroupSchemeItem other)
        {
            return Compare(this, other);
        }
        public void SortChildren()
        {
            Childrens.Sort();
        }

        public int ChildrenCount
        {
            get
            {
                lock (lockObj)
                {
                    return this.Childrens.Count;
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while other threads add
        /// or remove children.
        /// </summary>
        public IEnumerable<SecurityPolicySchemeItem> GetChildren()
        {
            List<SecurityPolicySchemeItem> list = new List<SecurityPolicySchemeItem>();
            lock (lockObj)
            { 
                list.AddRange(Childrens);
            }
            return list;
        }
        public SecurityPolicySchemeItem GetItemAt(int index)
        {
            lock (lockObj)
            {
                return Childrens[index];
            }
           
        }
        /// <summary>
        /// Returns null rather than throwing when the group is empty.
        /// </summary>
        public SecurityPolicySchemeItem First()
        {
            lock (lockObj)
            {
                if (Childrens.Count > 0)
                    return Childrens[0];
            }
            return null;
        }
    }
    public class SecurityPolicyScheme
    {
        public SecurityPolicyScheme()
        {
            Items = new Dictionary<string, SecurityPolicyGroupSchemeItem>();
        }

        public Dictionary<string, SecurityPolicyGroupSchemeItem> Items { get; set; }


        public void AddItem(SecurityPolicyGroupSchemeItem item)
        {
            Items[item.Id] = item;
        }


        /// <summary>
        /// Top-level groups match by exact key; otherwise each group's subtree is searched in
        /// dictionary order, and the first hit wins.
        /// </summary>
        public SecurityPolicySchemeItem GetItem(string id)
        {
            SecurityPolicyGroupSchemeItem search;
            if (Items.TryGetValue(id, out search))
                return search;
            else
            {
                foreach (var item in Items.Values)
                {
                    var result = item.GetItem(id);
                    if (result != null)
                        return result;
                }
            }
            return null;

        }
        
        /// <summary>
        /// A top-level Id drops the whole group at once. For a nested id, the first pass only
        /// records which top-level groups contain it, so Items does not change while it is
        /// enumerated. The second pass removes the item from each such group. If a group is left
        /// empty, RemoveItem is called again with the group's Id, which takes the top-level branch
        /// and drops the group from Items.
        /// </summary>
        public void RemoveItem(string id)
        {
            SecurityPolicyGroupSchemeItem search;
            if (Items.TryGetValue(id, out search))
            {
                var removed = Items.Remove(id);
                return;
            }
            else
            {
                Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
                foreach (var item in Items.Values)
                {
                   var result = item.GetItem(id);
                    if (result != null)
                    {
                        List<string> list;
                        if (!dict.TryGetValue(item.Id, out list))
                        {
                            list = new List<string>();
                            dict[item.Id] = list;
                        }
                        list.Add(id);
                    }
                }
                foreach (string key  in dict.Keys)
                {
                    List<string> list = dict[key];
                    SecurityPolicyGroupSchemeItem parent = GetItem(key) as SecurityPolicyGroupSchemeItem;
                    if (parent != null)
                    {
                        foreach (string s in list)
                        {
                            parent.RemoveItem(parent.GetItem(s));
                            if (parent.ChildrenCount == 0)
                            {
                                RemoveItem(parent.Id);
                            }
                        }
                    }
                }
            }
        }


    }


}
