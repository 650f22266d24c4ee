/*
 * Shows the registry values of one key as an icon list. Each icon encodes whether the value's type
 * matches across hives, how many hives hold the value, and whether its data is identical. Populate
 * turns a GetValuesResults into items named by their full "key\value" path, records each value in
 * a dictionary keyed by that path, and passes the batch to AddValues. MarkValue and
 * UnMarkAllValues use the same path to highlight or reset items. ClearItems, UnMarkAllValues,
 * MarkValue and AddValue re-post themselves to the UI thread with BeginInvoke when called from
 * another thread, so their effect arrives after they return.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;
using CalnoRix.RegMasterEngine;
using CalnoRix.General;
using System.Diagnostics;

namespace CalnoRix.RegMasterUI.Controls
{
    public class ValuesListView : ListView
    {
        #region VARIABLES

        /// <summary>
        /// Holds every value seen by Populate, keyed by the same path used as the item Name. A
        /// repeated path overwrites the earlier entry, and ClearItems does not empty this
        /// dictionary.
        /// </summary>
        protected Dictionary<string, EngineRegistryValue> _retrivedValues;

        #endregion

        #region CONSTRACTORS

        public ValuesListView()
        {
            _retrivedValues = new Dictionary<string, EngineRegistryValue>();

            try
            {
                // The eighteen images cover every key GetImageID can build: three types, times
                // three colors, times two data states. One list serves both small and large icons.
                var imageList = new ImageList {ImageSize = new Size(16, 16)};
                imageList.Images.Add("dword_blue_different", paConsole.UI.Properties.Resources.dword_blue_different);
                imageList.Images.Add("dword_blue_identical", paConsole.UI.Properties.Resources.dword_blue_identical);
                imageList.Images.Add("dword_red_different", paConsole.UI.Properties.Resources.dword_red_different);
                imageList.Images.Add("dword_red_identical", paConsole.UI.Properties.Resources.dword_red_identical);
                imageList.Images.Add("dword_yellow_different", paConsole.UI.Properties.Resources.dword_yellow_different);
                imageList.Images.Add("dword_yellow_identical", paConsole.UI.Properties.Resources.dword_yellow_identical);

                imageList.Images.Add("string_blue_different", paConsole.UI.Properties.Resources.string_blue_different);
                imageList.Images.Add("string_blue_identical", paConsole.UI.Properties.Resources.string_blue_identical);
                imageList.Images.Add("string_red_different", paConsole.UI.Properties.Resources.string_red_different);
                imageList.Images.Add("string_red_identical", paConsole.UI.Properties.Resources.string_red_identical);
                imageList.Images.Add("string_yellow_different", paConsole.UI.Properties.Resources.string_yellow_different);
                imageList.Images.Add("string_yellow_identical", paConsole.UI.Properties.Resources.string_yellow_identical);

                imageList.Images.Add("notype_blue_different", paConsole.UI.Properties.Resources.notype_blue_different);
                imageList.Images.Add("notype_blue_identical", paConsole.UI.Properties.Resources.notype_blue_identical);
                imageList.Images.Add("notype_red_different", paConsole.UI.Properties.Resources.notype_red_different);
                imageList.Images.Add("notype_red_identical", paConsole.UI.Properties.Resources.notype_red_identical);
                imageList.Images.Add("notype_yellow_different", paConsole.UI.Properties.Resources.notype_yellow_different);
                imageList.Images.Add("notype_yellow_identical", paConsole.UI.Properties.Resources.notype_yellow_identical);

                SmallImageList = imageList;
                LargeImageList = imageList;

                View = View.List;
            }
            catch (Exception ex)
            {
                // If an image resource fails to load, the error is traced and the control is still
                // created, possibly without its image list or List view.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during validate list view operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        #endregion

        #region OTHER FUNCTIONS

        /// <summary>
        /// The registry's default value has an empty name. It is shown as "(Default)", while the
        /// item's path key still ends with the empty name.
        /// </summary>
        private string GetValueName(string valueName)
        {
            return valueName == "" ? "(Default)" : valueName;
        }

        /// <summary>
        /// "notype" is chosen whenever the value's type differs between hives. Otherwise DWord,
        /// QWord and Binary share the "dword" icon, and every other kind uses "string".
        /// </summary>
        private string GetValueType(EngineRegistryValue engineRegistryValue)
        {
            if (!engineRegistryValue.IsTypeIdentical)
                return "notype";
            
            if (engineRegistryValue.ValueType == RegistryValueKind.DWord || engineRegistryValue.ValueType == RegistryValueKind.QWord || engineRegistryValue.ValueType == RegistryValueKind.Binary)
                return "dword";

            return "string";
        }

        /// <summary>
        /// Yellow means the value exists in every compared hive, blue means at least two hives but
        /// not all, and red means fewer than two. The all-hives test comes first, so with two hives
        /// a value found in both is yellow, not blue.
        /// </summary>
        private string GetHiveColor(EngineRegistryValue engineRegistryValue, int hivesCount)
        {
            if (engineRegistryValue.ValuesInHives.Keys.Count == hivesCount)
                return "yellow";
            
            if (engineRegistryValue.ValuesInHives.Keys.Count >= 2)
                return "blue";
            
            return "red";
        }

        /// <summary>
        /// Builds an image key from type, hive color and data state. Example: a DWord present in 2
        /// of 3 hives with the same data gives "dword_blue_identical".
        /// </summary>
        private string GetImageID(EngineRegistryValue engineRegistryValue, int hivesCount)
        {
            var imageId =  GetValueType(engineRegistryValue) + "_" + GetHiveColor(engineRegistryValue, hivesCount);

            if (engineRegistryValue.IsDataIdentical)
                return imageId + "_identical";

            return imageId + "_different";
        }
        
        public void Populate(GetValuesResults res, int hivesCount)
        {
            lock (this)
            {
                try
                {
                    // Items are collected first and added with a single AddRange, instead of one
                    // Add per value.
                    var itemsToAdd = new List<ListViewItem>();

                    foreach (string valueName in res.Values.Keys)
                    {
                        // The full path becomes the item's Name, which MarkValue later looks up.
                        var valuePath = res.KeyName + "\\" + valueName;
                        var newListViewItem = new ListViewItem(GetValueName(valueName),
                            GetImageID(res.Values[valueName], hivesCount))
                        {
                            Name = valuePath
                        };

                        itemsToAdd.Add(newListViewItem); 
                        _retrivedValues[valuePath] = res.Values[valueName];
                    }

                    AddValues(itemsToAdd);
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during populate registry operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        /// <summary>
        /// Adds an item with the neutral yellow identical icon. keyName becomes the item Name used
        /// for lookups, and valueName becomes the visible text.
        /// </summary>
        public void AddValue(string keyName, string valueName)
        {
            AddValue(keyName, valueName, "notype_yellow_identical");
        }

        private void AddValue(string keyName, string valueName, string valueIconStatus)
        {
            lock (this)
            {
                try
                {
                    // Off the UI thread the call is re-posted and returns at once. The lock is
                    // released before the posted call runs, and that call takes the lock again on
                    // the UI thread.
                    if (InvokeRequired)
                    { 
                        BeginInvoke(new MethodInvoker(() => AddValue(keyName, valueName, valueIconStatus)));
                    }
                    else
                    {
                        Items.Add(keyName, valueName, valueIconStatus);
                        // Resizes every column after each single add, while the batch path in
                        // AddValues resizes only the first column.
                        AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add value operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        private void AddValues(List<ListViewItem> listViewItemsToAdd)
        {
            // When the helper returns true, the method returns at once without touching Items.
            // Otherwise the items are added here directly.
            if (sxGeneralHelper.QueueSafeInvoke(this, listViewItemsToAdd)) return;

            try
            {
                Items.AddRange(listViewItemsToAdd.ToArray());
                AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add values operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public void ClearItems()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ClearItems));
            }
            else
            { 
                Items.Clear();
            }
        }

        /// <summary>
        /// Restores the list's own colors on every item but leaves the selection as it is, unlike
        /// MarkValue.
        /// </summary>
        public void UnMarkAllValues()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UnMarkAllValues));
            }
            else
            {
                foreach (ListViewItem item in Items)
                {
                    item.BackColor = BackColor;
                    item.ForeColor = ForeColor;
                }
            }  
        }
        
        /// <summary>
        /// Clears highlighting and selection from all items, then highlights the item whose Name
        /// equals valuePath and scrolls to it. An unknown path leaves nothing highlighted.
        /// </summary>
        public void MarkValue(string valuePath)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => MarkValue(valuePath)));
            }
            else
            { 
                foreach (ListViewItem itemToClean in Items)
                {
                    itemToClean.BackColor = BackColor;
                    itemToClean.ForeColor = ForeColor;
                    itemToClean.Selected = false;
                }

                if (Items.ContainsKey(valuePath))
                {
                    var listViewItemToShow = Items[valuePath];
                    listViewItemToShow.Selected = true;
                    listViewItemToShow.BackColor = Color.DarkBlue;
                    listViewItemToShow.ForeColor = Color.White;
                    listViewItemToShow.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// Unlike the other overload, an unknown path leaves the current highlight untouched.
        /// isMarked tells the caller whether the item was found.
        /// </summary>
        public void MarkValue(string valuePath, out bool isMarked)
        {
            if (InvokeRequired)
            {
                // Off the UI thread, isMarked is always false, even if the posted call later finds
                // the item. The posted call uses the other overload, so an unknown path then
                // clears the current highlight.
                isMarked = false;
                BeginInvoke(new MethodInvoker(() => MarkValue(valuePath)));
                return;
            }

            isMarked = false;

            if (Items.ContainsKey(valuePath))
            {
                foreach (ListViewItem itemToClean in Items)
                {
                    itemToClean.BackColor = BackColor;
                    itemToClean.ForeColor = ForeColor;
                    itemToClean.Selected = false;
                }

                var listViewItemToShow = Items[valuePath];
                listViewItemToShow.Selected = true;
                listViewItemToShow.BackColor = Color.DarkBlue;
                listViewItemToShow.ForeColor = Color.White;
                listViewItemToShow.EnsureVisible();
                isMarked = true;
            }
        }

        #endregion
    }
}
