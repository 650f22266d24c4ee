/*
 * Lets users tick regions in a checked combo box whose first entry, "<Select All>", sits ahead of
 * one entry per region. SetDataSource must fill the list first, because the check logic expects
 * the select-all entry at index 0. Each check either spreads the select-all state to every region
 * or keeps select-all in step with the regions, then raises SelectedItemsChanged. A shared
 * stopProcessingEvents flag keeps the handler from reacting to check states it sets itself.
 */
using paConsole.UI.AWS.CollectionRules.Models;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace paConsole.UI.AWS
{
    /// <summary>
    /// ucMultiRegionsSelector provides a multiple selection combo box that sends a ItemCheckEventHandler event
    /// when the item check state changes.
    /// </summary>
    public class ucMultiRegionsSelector : UserControl
    {
        private const string DefaultText = "<Select All>";
        public event ItemCheckEventHandler SelectedItemsChanged;

        private IContainer components;
        private CalnoRix.Controls.Credentials.CheckedComboBox checkedComboBox;
        private ToolTip toolTip;

        public ucMultiRegionsSelector()
        {
            InitializeComponent();

            this.checkedComboBox.CheckOnClick = true;
            this.checkedComboBox.DropdownClosed += CheckedComboBoxOnDropdownClosed;
            this.checkedComboBox.ItemCheck += CheckedComboBoxOnItemCheck;
        }

        /// <summary>
        /// Select-all starts checked only when the two counts match, such as 3 of 3, and membership
        /// is not compared. ToDictionary throws if selected holds two regions with the same Name.
        /// </summary>
        internal void SetDataSource(IReadOnlyCollection<RegionDataItem> all, List<RegionDataItem> selected)
        {
            checkedComboBox.Clear();
            var selectedDictionary = selected.ToDictionary(item => item.Name);
            CheckState checkState = CheckState.Unchecked;
            if (selected.Count == all.Count)
                checkState = CheckState.Checked;
            this.checkedComboBox.Items.Add(DefaultText, checkState);

            var items = all.Select(item => new { Region = item, Selected = selectedDictionary.ContainsKey(item.Name) }).ToList();
            items.ForEach(item => this.checkedComboBox.Items.Add(item.Region, item.Selected));

            this.checkedComboBox.InvalidateText();
            this.UpdateTooltip();
        }

        private void UpdateTooltip()
        {
            // Joins the ToString of each checked entry, select-all text included, one per line.
            var checkedItems = string.Join(Environment.NewLine, this.checkedComboBox.CheckedItems.Cast<object>());

            this.toolTip.SetToolTip(this.checkedComboBox.InnerComboBox, checkedItems);
        }

        public List<RegionDataItem> GetSelectedItems()
        {
            List<RegionDataItem> regionDataItems = new List<RegionDataItem>();

            foreach (var item in this.checkedComboBox.CheckedItems)
            {
                // Skips the select-all string so only region objects are returned.
                if (item != null && item is RegionDataItem)
                {
                    regionDataItems.Add(item as RegionDataItem);
                }
            }
            
            return regionDataItems;
        }


        /// <summary>
        /// Set while this control changes check states itself, so CheckedComboBoxOnItemCheck
        /// ignores the events that result.
        /// </summary>
        private bool stopProcessingEvents;

        private void CheckedComboBoxOnItemCheck(object sender, ItemCheckEventArgs e)
        {

            // Ignores checks made before the control has a window handle and those caused by its
            // own cascades.
            if (!this.IsHandleCreated || stopProcessingEvents)
                return;

            if (this.checkedComboBox.Items.IndexOf(DefaultText) == e.Index)
            {
                // the user clicked on select all options
                stopProcessingEvents = true;
                // Starts at 1 to skip the select-all entry that SetDataSource places at index 0.
                for (int i = 1; i < this.checkedComboBox.Items.Count; i++)
                {
                    this.checkedComboBox.SetItemCheckState(i, e.NewValue);
                }
                stopProcessingEvents = false;
            }
            else
            {
                // the checked box should also be checked/unchecked according to the state
                if (this.checkedComboBox.CheckedItems.Count == this.checkedComboBox.Items.Count - 2 && e.NewValue == CheckState.Checked && !this.checkedComboBox.CheckedIndices.Contains(this.checkedComboBox.Items.IndexOf(DefaultText)))
                    SetSelectOptionState(CheckState.Checked);
                // With select-all plus 3 regions, Items.Count - 2 is 2. If select-all and all
                // three regions are checked, the count is 4, so unchecking a region also clears
                // select-all.
                if (this.checkedComboBox.CheckedItems.Count != this.checkedComboBox.Items.Count - 2 && e.NewValue == CheckState.Unchecked && this.checkedComboBox.CheckedIndices.Contains(this.checkedComboBox.Items.IndexOf(DefaultText)))
                    SetSelectOptionState(CheckState.Unchecked);
            }

            // Also raised for select-all clicks, while regions changed by the cascade raise no
            // event of their own.
            SelectedItemsChanged?.Invoke(this, e);
        }

        private void SetSelectOptionState(CheckState checkState)
        {
            stopProcessingEvents = true;
            this.checkedComboBox.SetItemCheckState(this.checkedComboBox.Items.IndexOf(DefaultText), checkState);
            stopProcessingEvents = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.checkedComboBox = new CalnoRix.Controls.Credentials.CheckedComboBox();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // checkedComboBox
            // 
            this.checkedComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.checkedComboBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.checkedComboBox.CheckOnClick = true;
            this.checkedComboBox.DisplayMember = "";
            this.checkedComboBox.Location = new Point(0, 0);
            this.checkedComboBox.Margin = new Padding(0);
            this.checkedComboBox.Name = "checkedComboBox";
            this.checkedComboBox.Size = new Size(432, 21);
            this.checkedComboBox.TabIndex = 0;
            this.checkedComboBox.ItemsToDisplay = 5;
            this.checkedComboBox.SelectAllEnabled = true;
            // 
            // ucMultiRegionsSelector
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.checkedComboBox);
            this.Margin = new Padding(0);
            this.Name = "ucMultiCredentialsSelector";
            this.Size = new Size(432, 21);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The tooltip refreshes only here and in SetDataSource, not on each check.
        /// </summary>
        private void CheckedComboBoxOnDropdownClosed(object sender, EventArgs e)
        {
            this.UpdateTooltip();
        }
    }
}
