/*
 * Lists services by name in a ListView, each with an icon that shows on how many machines the
 * service exists (all, some or one) and whether its properties match across them. Populate adds
 * items, and its overload with a selection list also selects names and scrolls to them.
 * SyncServices updates the list in place: it removes names no longer present, adds new ones and
 * refreshes icons. Calls from other threads are moved to the UI thread through
 * sxGeneralHelper.QueueSafeInvoke in the public methods that call it, and through BeginInvoke in
 * AddListViewItem and ClearItems.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.ServicesDashboardEngine;
using CalnoRix.ServicesDashboardShared;
using System.Diagnostics;
#endregion

namespace CalnoRix.ServicesDashboardUI.Controls
{
	public class ServicesListView : ListView
	{
        #region Members

        protected Dictionary<string, ServiceData> _retrivedFiles;
		/// <summary>
		/// Maps names to items and is used only by SyncServices; items added by Populate are not
		/// entered here.
		/// </summary>
		private Dictionary<string, ListViewItem> _processesListItems;
		#endregion

		#region Constructors

		public ServicesListView()
		{
			_retrivedFiles = new Dictionary<string, ServiceData>();
			_processesListItems = new Dictionary<string, ListViewItem>();

            // Keys follow the GetImageKey pattern of count word, underscore, then same or
            // different.
            var imageList = new ImageList { ImageSize = new Size(16, 16) };
		    imageList.Images.Add("all_same", paConsole.UI.Properties.Resources.service_on_all_machine);
            imageList.Images.Add("all_different", paConsole.UI.Properties.Resources.Service_16_exclamation_mark);
            imageList.Images.Add("some_same", paConsole.UI.Properties.Resources.service_16_blue);
            imageList.Images.Add("some_different", paConsole.UI.Properties.Resources.services_differ);
            imageList.Images.Add("one_same", paConsole.UI.Properties.Resources.service_16_pink);

		    SmallImageList = imageList;
            LargeImageList = imageList;
            View = View.List;
		}

		#endregion

        #region Helper Methods

        /// <summary>
        /// Compares the instance count with machinesCount: equal gives "all", otherwise two or more
        /// gives "some", else "one"; e.g. with 4 machines, 4 instances give "all", 3 give "some"
        /// and 1 gives "one".
        /// </summary>
        private string HowManyMachinesHasService(EngineServiceInfo serviceInfo, int machinesCount)
        {
            if (serviceInfo.Instances.Keys.Count == machinesCount)
            {
                return "all";
            }

            if (serviceInfo.Instances.Keys.Count >= 2)
            {
                return "some";
            }

            return "one";
        }

        private string GetImageKey(EngineServiceInfo serviceInfo, int machinesCount)
        {
            return this.HowManyMachinesHasService(serviceInfo, machinesCount) + "_" +
                (serviceInfo.IsPropertiesIdentical ? "same" : "different");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only adds items and never removes or updates them; the control is locked while the adds
        /// are made or queued.
        /// </summary>
        public void Populate(Dictionary<string, EngineServiceInfo> res, int machinesCount)
		{
			lock (this)
			{
				try
				{
                    foreach (var key in res.Keys)
					{
					    AddListViewItem(key, GetImageKey(res[key], machinesCount));
					}
				}
				catch (Exception ex)
				{
					sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during populate services operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
				}
			}
		}

        public void Populate(Dictionary<string, EngineServiceInfo> res,int machinesCount, List<string> toSelect)
        {
            // When QueueSafeInvoke returns true, this call returns at once and does no work on the
            // current thread.
            if (sxGeneralHelper.QueueSafeInvoke(this, res, machinesCount, toSelect))
            {
                return;
            }

            try
            {
                foreach (var key in res.Keys)
                {
                    AddListViewItem(key, GetImageKey(res[key], machinesCount));
                }
                if (toSelect != null && toSelect.Count > 0)
                {
                    int index = 0;
                    // Names that are not item keys are skipped; the first name found is scrolled
                    // into view, and items already selected stay selected.
                    foreach (var v in toSelect.ToArray())
                    {
                        if (Items.ContainsKey(v))
                        {
                            var item = Items[v];
                            item.Selected = true;
                            if (index == 0)
                            {
                                item.EnsureVisible();
                            }
                            index++;
                        }
                    }

                    // The caller's list is emptied once it has been applied.
                    toSelect.Clear();
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during populate services operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public void SyncServices( Dictionary<string, EngineServiceInfo> res,int machinesCount)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, res, machinesCount))
            {
                return;
            }

            // Items to drop are collected first because the dictionary cannot be changed while its
            // keys are enumerated.
            var toDelete = new List<ListViewItem>();
            foreach (var key in _processesListItems.Keys)
            {
                if (!res.ContainsKey(key))
                {
                    toDelete.Add(_processesListItems[key]);
                }
            }

            foreach (var listViewItem in toDelete)
            {
                // An item's Text equals its dictionary key, because items are created below with
                // the name as both key and text.
                _processesListItems.Remove(listViewItem.Text);
                Items.Remove(listViewItem);
            }

            foreach (var item in res.Keys)
            {
                ListViewItem i;
                var er = res[item];
                var imgKey = GetImageKey(er, machinesCount);
                // A new name gets an item whose key and text are the name; an existing one only
                // gets its icon updated, so a change in count or match state shows the new icon.
                if (!_processesListItems.TryGetValue(item, out i))
                {
                    i = Items.Add(item, item, imgKey);
                    _processesListItems.Add(item, i);
                }
                else
                {
                    i.ImageKey = imgKey;
                }
            }
        }

        /// <summary>
        /// From another thread this posts itself to the UI thread with BeginInvoke and returns, so
        /// the add happens later and any error there is logged by that later call; columns are
        /// resized to their content after every add.
        /// </summary>
        private void AddListViewItem(string name, string imageKey)
        {
            lock (this)
            {
                try
                {
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new MethodInvoker(() => AddListViewItem(name, imageKey)));
                    }
                    else
                    {
                        this.Items.Add(name, name, imageKey);

                        this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add service operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

	    /// <summary>
	    /// From another thread the clear is posted with BeginInvoke, and this call returns before
	    /// it runs.
	    /// </summary>
	    public void ClearItems()
	    {
	        if (InvokeRequired)
	        {
	            this.BeginInvoke(new MethodInvoker(ClearItems));
	            return;
	        }
            this.Items.Clear();
	    }
	    #endregion
	}
}
