/*
 * Shows a tree of keys beside a checkable list of hives, described by ProviderDescriptor objects,
 * and reports which key and hives the user chose. Init takes a map from key path to descriptors,
 * the tree nodes, the selected key name (several joined by ';') and the hives to pre-check. It
 * fills the list and records the descriptors it showed by unique name. Picking another tree node
 * reloads the list, limited to those recorded descriptors, and raises AfterSelect. Execute must
 * follow Init to split the selection into ParentKey and KeyName and read the list's selected and
 * checked descriptors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using Dashboards.Shared;
using CalnoRix.RegMasterShared;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public partial class ucAdvKeys : UserControl
    {
        public ucAdvKeys()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filled from the descriptors shown during Init and keyed by UniqueName; later tree
        /// selections show only descriptors whose UniqueName is here. A later descriptor with the
        /// same UniqueName replaces the earlier one, and the map is never cleared.
        /// </summary>
        private Dictionary<string, ProviderDescriptor> _mapUniqueNamesToInstances =
                new Dictionary<string, ProviderDescriptor>();
        
        /// <summary>
        /// Gets the parent key of selected keys
        /// </summary>
        public string ParentKey { 
            get { return parentKey; } 
            protected set { parentKey = value; }
        }
        private string parentKey;

        /// <summary>
        /// get the selected keys  
        /// </summary>
        public string KeyName { 
            get { return keyName; } 
            protected set { keyName = value; }
        }
        private string keyName;

        /// <summary>
        /// get the selected instances
        /// </summary>
        public ProviderDescriptor[] SelectedInstances 
        {
            get { return selectedInstances; }
            protected set { selectedInstances = value; }
        }
        private ProviderDescriptor[] selectedInstances; 

        /// <summary>
        /// get the checked instances
        /// </summary>
        public ProviderDescriptor[] CheckedInstances
        {
            get { return checkedInstances; }
            protected set { checkedInstances = value; }
        }
        private ProviderDescriptor[] checkedInstances;

        /// <summary>
        /// Holds one key path or several joined by ';'. Init and tree selection set it, and Execute
        /// and SelectSelectedNode read it, so it must be non-null before they run.
        /// </summary>
        public string SelectedKeyName { get; set; }

        /// <summary>
        /// Initialize the ucAdvKeys, 
        /// </summary>
        /// <param name="keys">Keys dictionary with the y are arranged by there the itemPaths, 
        /// each key has the listof the hives it is checked in
        /// </param>
        public void Init(
	                ConcurrentDictionary<string, List<ProviderDescriptor>> keys, 
	                TreeNodeCollection nodes, 
					string selectedKeyName, 
					ProviderDescriptor[] checkedHives)
        {
            _keys = keys;
            // A null map leaves the control unfilled: the hive list, tree and SelectedKeyName are
            // not set.
            if (_keys == null)
            {
                return;
            }

            this.checkedHives = checkedHives;
            // With several keys the list shows the descriptors gathered across all of them, and
            // the tree is disabled so a node click cannot replace that set.
            bool selectedKeyContainsUniqueKeys = selectedKeyName.Contains(";");
            ProviderDescriptor[] instanceIntersection = null;
            if (selectedKeyContainsUniqueKeys)
            {
                instanceIntersection = GetSelectedKeysInstanceIntersection(selectedKeyName);
                if (instanceIntersection == null) instanceIntersection = new ProviderDescriptor[] { };
            }
            // For a single key the descriptors come straight from the map; a name missing from the
            // map makes the indexer throw.
            targetHivesListView.Init(
                instanceIntersection == null ? _keys[selectedKeyName].ToArray() : instanceIntersection,
                checkedHives);
            
            FillUniqueInstancesDictionary(instanceIntersection == null ? _keys[selectedKeyName].ToArray() : instanceIntersection);
            keysTreeView1.Fill(nodes);
            keysTreeView1.Enabled = !selectedKeyContainsUniqueKeys;
            keysTreeView1.AfterSelect += keysTreeView1_AfterSelect;
            SelectedKeyName = selectedKeyName;
        }

        /// <summary>
        /// Starts from every descriptor of the first key and adds each descriptor of later keys not
        /// yet present, so the result holds each distinct descriptor found under any listed key.
        /// For "A;B" with A holding h1,h2 and B holding h2,h3 it returns h1, h2 and h3. If any
        /// lookup fails, the result is an empty array, not a partial one.
        /// </summary>
        private ProviderDescriptor[] GetSelectedKeysInstanceIntersection(string selectedKeys)
        {
            var instancesIntersection = new Dictionary<ProviderDescriptor, ProviderDescriptor>();
            try
            {
                var keys = selectedKeys.Split(';');
                var key = keys[0];
                foreach (var item in _keys[key])
                {
                    instancesIntersection[item] = item;
                }
                foreach (var nameKey in keys)
                {
                    // A repeat of the first name adds nothing, since its descriptors are already
                    // in the set.
                    if (nameKey == keys[0])
                    {
                        continue;
                    }
                    key = nameKey;
                    foreach (var item in _keys[key])
                    {
                        if (!instancesIntersection.ContainsKey(item))
                        {
                            instancesIntersection[item] = item;
                        }
                    }
                }
            }
            catch
            {
                instancesIntersection = new Dictionary<ProviderDescriptor, ProviderDescriptor>();
            }
            
            ProviderDescriptor[] res = new ProviderDescriptor[instancesIntersection.Count];
            instancesIntersection.Keys.CopyTo(res, 0);
            return res;
        }

        private void FillUniqueInstancesDictionary(ProviderDescriptor[] instances)
        {
            foreach (var instance in instances)
            {
                _mapUniqueNamesToInstances[instance.UniqueName] = instance;
            }
        }



        /// <summary>
        /// Validates instances- that at least one checked is selected 
        /// </summary>
        /// <returns></returns>
        public bool ValidateInstances()
        {
            if (targetHivesListView.CheckedInstances.Length > 0)
                return true;

            return false;

        }
        public event EventHandler<ItemCheckedEventArgs> ItemChecked;

        public event EventHandler<TreeViewEventArgs> AfterSelect;

        void keysTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectedKeyName = e.Node.FullPath;
            selectedKeyLabel.Text = "Selected Key: " + e.Node.FullPath;
            // The list first gets every descriptor under the node; FillByUniqueCheckedInstances
            // then replaces it with only those whose UniqueName was recorded at Init.
            targetHivesListView.Init(_keys[e.Node.FullPath].ToArray(), checkedHives);
            FillByUniqueCheckedInstances(e.Node.FullPath);
            // Reapplies a single-hive restriction from an earlier SelectOnlyOneHive call, because
            // the list was just reloaded.
            if (selectOnlyOneHive && selectedHive != null)
                SelectOnlyOneHive(selectedHive);
            if (AfterSelect != null)
            {
                AfterSelect(this, e);
            }
        }

        private void FillByUniqueCheckedInstances(string fullPath)
        {
            List<ProviderDescriptor> instances = new List<ProviderDescriptor>();
            foreach (var item in _keys[fullPath].ToArray())
            {
                if (_mapUniqueNamesToInstances.ContainsKey(item.UniqueName))
                {
                    instances.Add(item);
                }
            }
            targetHivesListView.Init(instances.ToArray(), checkedHives);
        }

        /// <summary>
        /// set the params 
        /// </summary>
        public void Execute()
        {
            // For "P1;P2" the loop appends the GetRoot and RemoveRoot result of each part plus
            // ';', then trims the trailing ';'. ParentKey and KeyName then each hold two entries,
            // in the same order as the selection.
            if (SelectedKeyName.Contains(";"))
            {
                ParentKey = KeyName = string.Empty;
                foreach (var item in SelectedKeyName.Split(';'))
                {
                    ParentKey = ParentKey + RegUtils.GetRoot(item) + ";";
                    KeyName = KeyName + RegUtils.RemoveRoot(item) + ";";
                }
                ParentKey = ParentKey.TrimEnd(';');
                KeyName = KeyName.TrimEnd(';');

            }
            else
            {
                ParentKey = RegUtils.GetRoot(SelectedKeyName);
                KeyName = RegUtils.RemoveRoot(SelectedKeyName);
            }

            // The list is read only here, so these properties reflect it as of the last Execute
            // call.
            SelectedInstances = targetHivesListView.SelectedInstances;
            CheckedInstances = targetHivesListView.CheckedInstances;
        }

        internal void SelectSelectedNode()
        {
            keysTreeView1.SelectNode(SelectedKeyName);
        }

        
        private ConcurrentDictionary<string, List<ProviderDescriptor>> _keys;

        private void targetHivesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Listeners are told of the change before the Select All box is updated.
            if (ItemChecked != null)
            {
                ItemChecked(this, e);
            }
            // The box stays ticked only while every item is checked, following the changed item's
            // state; any unchecked item clears it.
            if (targetHivesListView.IsAllChecked())
            {
                cbxSelectAllTarget.Checked = e.Item.Checked;
            }
            else
            {
                cbxSelectAllTarget.Checked = false;
            }
        }

        private void cbxSelectAllTarget_CheckedChangedEx(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            // Changes made from code are ignored, so the box updates in
            // targetHivesListView_ItemChecked do not push a select or deselect back into every
            // item.
            if (e.EventSource != DevComponents.DotNetBar.eEventSource.Code)
            {
                targetHivesListView.SelectAll(cbxSelectAllTarget.Checked);
            }
        }

        public void SelectOnlyOneHive(ProviderDescriptor hive)
        {
            targetHivesListView.SelectOnlyOneHive(hive);
            // Remembered so keysTreeView1_AfterSelect can reapply the same restriction after it
            // reloads the list for another key.
            selectedHive = hive;
            selectOnlyOneHive = true;
        }

        /// <summary>
        /// Passed to every hive list Init, so the initially checked hives carry over when the shown
        /// key changes.
        /// </summary>
        private ProviderDescriptor[] checkedHives;

        private ProviderDescriptor selectedHive;
        private bool selectOnlyOneHive;
    }
}
