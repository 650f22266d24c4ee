using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;

namespace CalnoRix.RegMasterUI.Controls
{
    /// <summary>
    /// The list of hives (machines, or users on machines) that a registry operation can target:
    /// one checkable item per hive, holding the hive in its Tag.
    /// </summary>
    public class HivesList : ListView
    {
        #region Properties

        public ProviderDescriptor[] SelectedInstances
        {
            get { return Items.Cast<ListViewItem>().Where(i => i.Selected).Select(i => (ProviderDescriptor)i.Tag).ToArray(); }
        }

        public ProviderDescriptor[] CheckedInstances
        {
            get { return Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => (ProviderDescriptor)i.Tag).ToArray(); }
        }

        #endregion

        /// <summary>
        /// Replaces the whole list with the given hives. A hive starts checked when it is among
        /// checkedHives; with no checkedHives every hive starts checked. A user hive shows as
        /// Name\UserName, as the registry grids show it.
        /// </summary>
        public void Init(ProviderDescriptor[] hives, ProviderDescriptor[] checkedHives)
        {
            BeginUpdate();
            Items.Clear();
            foreach (var hive in hives)
            {
                string text = hive.Type == ProviderType.User ? hive.Name + "\\" + hive.UserName : hive.Name;
                Items.Add(new ListViewItem(text) { Name = hive.UniqueName, Tag = hive, Checked = checkedHives == null || checkedHives.Contains(hive) });
            }
            EndUpdate();
        }

        /// <summary>
        /// True when the list has items and every one is checked.
        /// </summary>
        public bool IsAllChecked()
        {
            return Items.Count > 0 && Items.Cast<ListViewItem>().All(i => i.Checked);
        }

        /// <summary>
        /// Checks or clears every item.
        /// </summary>
        public void SelectAll(bool check)
        {
            foreach (ListViewItem item in Items)
            {
                item.Checked = check;
            }
        }

        /// <summary>
        /// Leaves only the given hive checked (and selected); every other item is cleared.
        /// </summary>
        public void SelectOnlyOneHive(ProviderDescriptor hive)
        {
            foreach (ListViewItem item in Items)
            {
                bool isHive = hive.Equals(item.Tag);
                item.Checked = isHive;
                item.Selected = isHive;
            }
        }
    }
}
