/*
 * A WinForms control that shows a list of registry values next to a checkbox list of the root keys
 * (hives) that hold the chosen value. Init takes the shared value dictionary and fills the hive
 * list either from one value's ValuesInHives keys or, when the value name joins several names with
 * ';', from the merged hives of all of them. Picking another value rebuilds the hive list,
 * reapplies any single-hive restriction and raises SelectedIndexChanged. A "Select All" box is
 * kept in step with the hive checks. Execute copies the final choice into the public properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.RegMasterUI.Controls;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public class ucAdvValues : UserControl
    {
        private string parentKey;

        private string keyName;

        private string valueName;

        private Dashboards.Shared.ProviderDescriptor[] selectedInstances;

        private Dashboards.Shared.ProviderDescriptor[] checkedInstances;

        /// <summary>
        /// Keyed by "key path\value name", where "(Default)" becomes an empty name: value
        /// "(Default)" under "HKEY_LOCAL_MACHINE\Software\App" is stored as
        /// "HKEY_LOCAL_MACHINE\Software\App\". Init sets this before the selection handler, which
        /// indexes it, can find a key.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, CalnoRix.RegMasterEngine.EngineRegistryValue> registryValues;

        /// <summary>
        /// Set only by SelectOnlyOneHive, so every later rebuild of the hive list restricts it to
        /// singleHive again.
        /// </summary>
        private bool singleHiveMode;

        private Dashboards.Shared.ProviderDescriptor singleHive;

        /// <summary>
        /// Handed again to every rebuild of the hive list, not only the first one in Init.
        /// </summary>
        private Dashboards.Shared.ProviderDescriptor[] checkedHives;

        private string selectedSubKey;

        private string selectedValue;

        private EventHandler selectedIndexChanged;

        private EventHandler<ItemCheckedEventArgs> itemChecked;

        private System.ComponentModel.IContainer components;

        protected HivesList targetHivesListView;

        private ColumnHeader hiveColumnHeader;

        protected ValuesListView valuesListView1;

        private ColumnHeader valueColumnHeader;

        protected Label label3;

        protected Label label1;

        private DevComponents.DotNetBar.Controls.CheckBoxX cbxSelectAllTarget;

        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;

        public ucAdvValues()
        {
            InitializeComponent();
        }

        public string ParentKey
        {
            get
            {
                return parentKey;
            }
            protected set
            {
                parentKey = value;
            }
        }

        public string KeyName
        {
            get
            {
                return keyName;
            }
            protected set
            {
                keyName = value;
            }
        }

        public string ValueName
        {
            get
            {
                return valueName;
            }
            protected set
            {
                valueName = value;
            }
        }

        public Dashboards.Shared.ProviderDescriptor[] SelectedInstances
        {
            get
            {
                return selectedInstances;
            }
            protected set
            {
                selectedInstances = value;
            }
        }

        public Dashboards.Shared.ProviderDescriptor[] CheckedInstances
        {
            get
            {
                return checkedInstances;
            }
            protected set
            {
                checkedInstances = value;
            }
        }

        public string SelectedSubKey
        {
            get { return selectedSubKey; }
            set { selectedSubKey = value; }
        }

        public string SelectedValue
        {
            get { return selectedValue; }
            set { selectedValue = value; }
        }

        /// <summary>
        /// Call once before the control is shown. items are the caller's value rows, and
        /// selectedValueName may be one name or several joined by ';'.
        /// </summary>
        public void Init(System.Collections.Concurrent.ConcurrentDictionary<string, CalnoRix.RegMasterEngine.EngineRegistryValue> values, System.Windows.Forms.ListView.ListViewItemCollection items, string selectedKeyName, string selectedValueName, Dashboards.Shared.ProviderDescriptor[] checkedHives)
        {
            registryValues = values;
            this.checkedHives = checkedHives;

            ParentKey = CalnoRix.RegMasterShared.RegUtils.GetRoot(selectedKeyName);
            KeyName = CalnoRix.RegMasterShared.RegUtils.RemoveRoot(selectedKeyName);
            ValueName = selectedValueName;

            // Several values can't be switched between one by one, so the values list is disabled
            // for them.
            bool multipleValues = ValueName.Contains(';');
            valuesListView1.Enabled = !multipleValues;

            string selectedRegistryDataKey = string.Empty;

            if (!multipleValues)
            {
                // "(Default)" is matched without regard to case and becomes an empty name, which
                // fits the key format of registryValues.
                selectedRegistryDataKey = $"{selectedKeyName}\\{(string.Compare(selectedValueName, "(Default)", true) == 0 ? string.Empty : selectedValueName)}";
            }

            List<Dashboards.Shared.ProviderDescriptor> hivesList = null;

            if (multipleValues)
            {
                // The shown GetCommonHives returns an empty list on failure, but a null result is
                // still turned into an empty list here.
                hivesList = GetCommonHives(selectedKeyName, ValueName);
                if (hivesList == null)
                {
                    hivesList = new List<Dashboards.Shared.ProviderDescriptor>();
                }
            }

            // In the single-value case a key missing from registryValues throws
            // KeyNotFoundException.
            targetHivesListView.Init(multipleValues ? hivesList.ToArray() : registryValues[selectedRegistryDataKey].ValuesInHives.Keys.ToArray(), checkedHives);
            
            foreach (System.Windows.Forms.ListViewItem item in items)
            {
                // Clones are added because a ListViewItem can belong to only one ListView, so the
                // caller's items stay in the caller's list.
                valuesListView1.Items.Add((System.Windows.Forms.ListViewItem)item.Clone()).BackColor = Color.White;
            }

            SelectedSubKey = selectedKeyName;
            SelectedValue = selectedValueName;

            // If an item's text matches, selecting it can run
            // valuesListView1_SelectedIndexChanged, which rebuilds the hive list for that value.
            SelectListViewItem(selectedValueName);
        }

        /// <summary>
        /// Despite the name, this returns the union of hives, not the intersection. For a in
        /// {H1,H2} and b in {H2,H3} the result is {H1,H2,H3}. Any exception, such as a name missing
        /// from registryValues, yields an empty list.
        /// </summary>
        private List<Dashboards.Shared.ProviderDescriptor> GetCommonHives(string targetKeyName, string ValueName)
        {
            Dictionary<Dashboards.Shared.ProviderDescriptor, CalnoRix.RegMasterShared.RegMasterRegistryValue> hivesWithTheValue = null;

            try
            {
                string[] tmpValuesList = ValueName.Split(new char[] { ';' });
                string valKey = targetKeyName + "\\" + (string.Compare(tmpValuesList[0], "(Default)", true) == 0 ? string.Empty : tmpValuesList[0]);

                // A copy of the value's ValuesInHives, so the adds in the loop below leave the
                // entry stored in registryValues for the first value as it was.
                hivesWithTheValue = new Dictionary<Dashboards.Shared.ProviderDescriptor, CalnoRix.RegMasterShared.RegMasterRegistryValue>(registryValues[valKey].ValuesInHives);

                foreach (string currentValueName in tmpValuesList)
                {
                    // The check compares names, so a later repeat of the first name is skipped as
                    // well. This has no effect on the union.
                    if (currentValueName == tmpValuesList[0])
                        continue; // skip the first value

                    valKey = targetKeyName + "\\" + (string.Compare(currentValueName, "(Default)", true) == 0 ? string.Empty : currentValueName);
                    Dictionary<Dashboards.Shared.ProviderDescriptor, CalnoRix.RegMasterShared.RegMasterRegistryValue> hivesWithTheCurrentValue = registryValues[valKey].ValuesInHives;

                    foreach (Dashboards.Shared.ProviderDescriptor tempHive in hivesWithTheCurrentValue.Keys)
                    {
                        if (!hivesWithTheValue.ContainsKey(tempHive))
                        {
                            // A hive that is already present keeps the entry of the value that
                            // added it first.
                            hivesWithTheValue[tempHive] = hivesWithTheCurrentValue[tempHive];
                        }
                    }
                }
            }
            catch
            {
                hivesWithTheValue = new Dictionary<Dashboards.Shared.ProviderDescriptor, CalnoRix.RegMasterShared.RegMasterRegistryValue>();
            }
            return hivesWithTheValue.Keys.ToList();
        }

        /// <summary>
        /// True when at least one hive is checked.
        /// </summary>
        public bool ValidateInstances()
        {
            if (targetHivesListView.CheckedInstances.Length == 0)
                return false;
            return true;
        }

        public void SelectOnlyOneHive(Dashboards.Shared.ProviderDescriptor hive)
        {
            targetHivesListView.SelectOnlyOneHive(hive);
            singleHive = hive;
            singleHiveMode = true;
        }

        /// <summary>
        /// Before any user selection SelectedValue is the name passed to Init. After a selection it
        /// is the picked name, with "(Default)" stored as an empty string.
        /// </summary>
        public void Execute()
        {
            ValueName = SelectedValue;
            SelectedInstances = targetHivesListView.SelectedInstances;
            CheckedInstances = targetHivesListView.CheckedInstances;
        }
        
        private void SelectListViewItem(string vName)
        {
            // The list is focused first so that the selection is visible. Only the first item
            // whose text matches exactly is selected.
            valuesListView1.Select();
            valuesListView1.SelectedItems.Clear();

            foreach (System.Windows.Forms.ListViewItem item in valuesListView1.Items)
            {
                if (item.Text == vName)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// A lock-free subscribe. The combined delegate is stored only if the field has not changed
        /// since it was read, and the loop retries if it has, so concurrent adds or removes are not
        /// lost.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                EventHandler eventHandler = selectedIndexChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref selectedIndexChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = selectedIndexChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref selectedIndexChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Runs also when the selection is cleared while switching items. Count 0 then skips the
        /// rebuild and the event.
        /// </summary>
        private void valuesListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (valuesListView1.SelectedItems.Count > 0)
            {
                SelectedValue = (string.Compare(valuesListView1.SelectedItems[0].Text, "(Default)", true) == 0 ? string.Empty : valuesListView1.SelectedItems[0].Text);

                // This key must match the format used in registryValues. An empty SelectedValue
                // gives a trailing backslash, which is the default value's key.
                string valueKey = $"{SelectedSubKey}\\{SelectedValue}";
                targetHivesListView.Init(registryValues[valueKey].ValuesInHives.Keys.ToArray(), checkedHives);

                // Rebuilding the list clears the earlier single-hive restriction, so it is applied
                // again here.
                if (singleHiveMode && singleHive != null)
                {
                    SelectOnlyOneHive(singleHive);
                }

                // Raised only after the hive list reflects the new value, so subscribers read the
                // updated hives.
                selectedIndexChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// The same compare-exchange pattern as SelectedIndexChanged, for hive check events.
        /// </summary>
        public event EventHandler<ItemCheckedEventArgs> ItemChecked
        {
            add
            {
                EventHandler<ItemCheckedEventArgs> eventHandler = itemChecked;
                EventHandler<ItemCheckedEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ItemCheckedEventArgs> value2 = (EventHandler<ItemCheckedEventArgs>)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref itemChecked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ItemCheckedEventArgs> eventHandler = itemChecked;
                EventHandler<ItemCheckedEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ItemCheckedEventArgs> value2 = (EventHandler<ItemCheckedEventArgs>)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref itemChecked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Subscribers are told first, and then "Select All" is synced. When every hive is checked
        /// it mirrors the changed item's state. Otherwise it is cleared.
        /// </summary>
        private void hivesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            itemChecked?.Invoke(this, e);

            if (targetHivesListView.IsAllChecked())
            {
                cbxSelectAllTarget.Checked = e.Item.Checked;
            }
            else
            {
                cbxSelectAllTarget.Checked = false;
            }
        }

        /// <summary>
        /// Only changes made by the user are spread to all hives. The Checked values set in
        /// hivesListView_ItemChecked come from code and are ignored here, which keeps the two
        /// handlers from triggering each other.
        /// </summary>
        private void cbxSelectAllTarget_CheckedChangedEx(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            if (e.EventSource != DevComponents.DotNetBar.eEventSource.Code)
                this.targetHivesListView.SelectAll(cbxSelectAllTarget.Checked);
        }

        /// <summary>
        /// Releases the designer container, and through it styleManagerAmbient1, before the base
        /// control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the three handlers: hive item checks, value selection and
        /// the Select All change.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            label3 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            targetHivesListView = new CalnoRix.RegMasterUI.Controls.HivesList();
            hiveColumnHeader = new System.Windows.Forms.ColumnHeader();
            valuesListView1 = new CalnoRix.RegMasterUI.Controls.ValuesListView();
            valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            cbxSelectAllTarget = new DevComponents.DotNetBar.Controls.CheckBoxX();
            styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(components);
            SuspendLayout();
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(231, 12);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(59, 13);
            label3.TabIndex = 26;
            label3.Text = "Root Keys:";
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(5, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(71, 13);
            label1.TabIndex = 25;
            label1.Text = "Target Value:";
            targetHivesListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.targetHivesListView.BackColor = System.Drawing.Color.White;
            this.targetHivesListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.targetHivesListView.CheckBoxes = true;
            this.targetHivesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.hiveColumnHeader });
            this.targetHivesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.targetHivesListView.Location = new System.Drawing.Point(235, 28);
            this.targetHivesListView.Name = "targetHivesListView";
            this.targetHivesListView.Size = new System.Drawing.Size(157, 150);
            this.targetHivesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.targetHivesListView.TabIndex = 1;
            this.targetHivesListView.UseCompatibleStateImageBehavior = false;
            this.targetHivesListView.View = System.Windows.Forms.View.Details;
            this.targetHivesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.hivesListView_ItemChecked);
            this.hiveColumnHeader.Text = "";
            this.hiveColumnHeader.Width = 150;
            this.valuesListView1.BackColor = System.Drawing.Color.White;
            this.valuesListView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valuesListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.valueColumnHeader });
            this.valuesListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.valuesListView1.Location = new System.Drawing.Point(8, 29);
            this.valuesListView1.MultiSelect = false;
            this.valuesListView1.Name = "valuesListView1";
            this.valuesListView1.Size = new System.Drawing.Size(218, 149);
            this.valuesListView1.TabIndex = 0;
            this.valuesListView1.UseCompatibleStateImageBehavior = false;
            this.valuesListView1.View = System.Windows.Forms.View.Details;
            this.valuesListView1.SelectedIndexChanged += new System.EventHandler(this.valuesListView1_SelectedIndexChanged);
            this.valueColumnHeader.Text = "";
            this.valueColumnHeader.Width = 210;
            this.cbxSelectAllTarget.BackColor = System.Drawing.Color.White;
            this.cbxSelectAllTarget.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.cbxSelectAllTarget, DevComponents.DotNetBar.eAmbientSettings.None);
            this.cbxSelectAllTarget.Location = new System.Drawing.Point(235, 184);
            this.cbxSelectAllTarget.Name = "cbxSelectAllTarget";
            this.cbxSelectAllTarget.Size = new System.Drawing.Size(100, 23);
            this.cbxSelectAllTarget.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxSelectAllTarget.TabIndex = 27;
            this.cbxSelectAllTarget.Text = "Select All";
            this.cbxSelectAllTarget.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbxSelectAllTarget_CheckedChangedEx);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(cbxSelectAllTarget);
            Controls.Add(targetHivesListView);
            Controls.Add(valuesListView1);
            Controls.Add(label3);
            Controls.Add(label1);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "ucAdvValues";
            Size = new System.Drawing.Size(402, 210);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
