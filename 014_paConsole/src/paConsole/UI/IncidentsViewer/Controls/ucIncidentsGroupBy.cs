/*
 * Shows a page of checkboxes for each incident type in IncidentsSchema.Schema, each checkbox
 * naming a column that can group incidents. Init builds every page and subscribes to the toolbar's
 * incident operations. A RequestedViewChanged operation makes only the page for the requested type
 * visible and records that type as the current view. Ticking or unticking a checkbox collects the
 * checked column keys of the current view and sends them through the toolbar as a GroupBy
 * operation. The _isInit flag stops the default checks made while pages are built from sending
 * requests, and unticking the last checked box is undone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using CalnoRix.ZalriVio.Incidents;
using CalnoRix.General;
using paConsole.UI.Common;
using log4net;
using IncidentsViewer.EventsArgs;

namespace paConsole.UI.IncidentsViewer.Controls
{
	public class ucIncidentsGroupBy : UserControl
	{
		/// <summary>
		/// Holds one TabItem per incident type, filled by InitIncidentView and used to find that
		/// type's checkbox panel.
		/// </summary>
		private Dictionary<eIncidentType, TabItem> _incidentsTabViews;

		/// <summary>
		/// Holds for each "Incidents View" a list of GroupValue CheckBox (controls)
		/// </summary>
		private Dictionary<eIncidentType, Dictionary<string, CheckBoxX>> _incidentsGroupingValues;
		
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		private bool _isInit;
		/// <summary>
		/// Set only by ChangeView; until the first view change it holds the default eIncidentType
		/// value.
		/// </summary>
		private eIncidentType CurrentIncidentsView;
		private ToolBarOperations CurrentToolbarOperations;
		
		public ucIncidentsGroupBy()
		{
			InitializeComponent();
		}

		public void Init(ToolBarOperations toolbar)
		{
			CurrentToolbarOperations = toolbar;
			// Each call to Init adds another subscription to OperationInvoked.
			CurrentToolbarOperations.IncidentsOperations.OperationInvoked += IncidentsOperations_OperationInvoked;
			_incidentsTabViews = new Dictionary<eIncidentType, TabItem>();
			_incidentsGroupingValues = new Dictionary<eIncidentType, Dictionary<string,CheckBoxX>>();
			// Raised while pages are built, so the default Checked values set in
			// InitGroupByCheckboxes do not send GroupBy requests.
			_isInit = true;
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			
			foreach (KeyValuePair<eIncidentType,IncidentsTableDescriptor> pair in IncidentsSchema.Schema)
			{
				InitIncidentView(pair.Key, pair.Value);
			}

			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
			_isInit = false;
		}

		void IncidentsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarIncidentsOperations> e)
		{
			try
			{
				if (e.OperationInfo.OperationType == eToolBarIncidentsOperations.RequestedViewChanged)
				{
					// Tag is cast directly, so a Tag of another type throws and is reported by the
					// catch below.
					ChangeView((ChangeIncidentViewEventArgs)e.OperationInfo.Tag);
				}
			}
			catch (Exception ex)
			{
				log.Error("Error during perform groups by operation.", ex);
				MessageBoxEx.Show("Error during perform groups by operation.\r\n" + sxDebug.GetRecursiveException(ex));
			}
		}

		private void InitIncidentView(eIncidentType type, IncidentsTableDescriptor descriptor)
		{
			InitIncidentView(type, descriptor.Columns);
		}

		private void InitIncidentView(eIncidentType type, Dictionary<string, IncidentPropertyDescriptor> columns)
		{
			// Builds a TabItem, its TabControlPanel and an inner PanelEx; the PanelEx is the panel
			// that FindControlFromTabPageControls later looks for.
			var tabControlPanel1 = new TabControlPanel();
			var tabItem1 = new TabItem();
			var panelEx1 = new PanelEx();

			// tabItem
			tabItem1.AttachedControl = tabControlPanel1;
			
			// this.tabControl1
			this.tabControl1.Controls.Add(tabControlPanel1);
			
			// tabControlPanel1
			tabControlPanel1.Controls.Add(panelEx1);
			
			// Inits incidents viewer 
			this.tabControl1.Tabs.Add(tabItem1);
			
			// panelEx1
			panelEx1.AutoScroll = true;
			panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			InitGroupByCheckboxes(type,columns, panelEx1);
			panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
			panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			panelEx1.Location = new System.Drawing.Point(1, 1);
			panelEx1.Name = "Panel_" + type;
			panelEx1.Size = new System.Drawing.Size(699, 512);
			panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
			panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
			panelEx1.Style.Border = eBorderType.None;
			panelEx1.Style.BorderColor.Color = System.Drawing.Color.White;
			panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
			panelEx1.Style.GradientAngle = 90;
			panelEx1.TabIndex = 3;
			
			// tabControlPanel1
			tabControlPanel1.DisabledBackColor = System.Drawing.Color.Empty;
			tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tabControlPanel1.Location = new System.Drawing.Point(0, 26);
			tabControlPanel1.Name = "tabControlPanel" + type.ToString();
			tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
			tabControlPanel1.Size = new System.Drawing.Size(701, 514);
			tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(179)))), ((int)(((byte)(231)))));
			tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
			tabControlPanel1.Style.Border = eBorderType.SingleLine;
			tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
			tabControlPanel1.Style.BorderSide = (eBorderSide)(eBorderSide.Left | eBorderSide.Right | eBorderSide.Bottom);
			tabControlPanel1.Style.GradientAngle = 90;
			tabControlPanel1.TabIndex = 4;
			tabControlPanel1.TabItem = tabItem1;

			// Registers the page so ChangeView, GetGroupBySelection and AreCheckBoxesValid can
			// reach it by type.
			_incidentsTabViews[type] = tabItem1;
		}

		private void InitGroupByCheckboxes(eIncidentType type,Dictionary<string, IncidentPropertyDescriptor> columns, PanelEx panel)
		{
			_incidentsGroupingValues[type] = new Dictionary<string, CheckBoxX>();
			// Checkboxes are stacked 30 pixels apart starting at y=6, so the third groupable
			// column sits at y=66. Columns without a Repository, or not marked IsGroupByFilter,
			// get no checkbox and take no slot.
			int yLoc = 6;
			
			foreach (KeyValuePair<string, IncidentPropertyDescriptor> pair in columns)
			{
				if (pair.Value.Repository == null || !pair.Value.Repository.IsGroupByFilter)
					continue;
				
				CheckBoxX groupByCheckBox = new CheckBoxX();

				// groupByCheckBox
				groupByCheckBox.BackColor = System.Drawing.Color.Transparent;
				groupByCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
				groupByCheckBox.FocusCuesEnabled = false;
				groupByCheckBox.Location = new System.Drawing.Point(14, yLoc);
				groupByCheckBox.Name = type.ToString() + pair.Key;
				groupByCheckBox.Size = new System.Drawing.Size(236, 23);
				groupByCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
				groupByCheckBox.TabIndex = 18;
				groupByCheckBox.Text = pair.Value.Repository.ColumnHeader;
				groupByCheckBox.CheckedChanged += groupByCheckBox1_CheckedChanged;
				// Tag keeps the column key, which GetGroupBySelection reads back as the group-by
				// column name; Text shows the header instead.
				groupByCheckBox.Tag = pair.Key;
				_incidentsGroupingValues[type][pair.Key] = groupByCheckBox;
				panel.Controls.Add(groupByCheckBox);
				// Set after the handler is attached; during Init the _isInit flag makes that
				// handler return early.
				groupByCheckBox.Checked = pair.Value.Repository.IsFilterByDefault;

				yLoc += 30;
				
			} // Next
		}

		private void groupByCheckBox1_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_isInit)
					return;
				var checkBoxChanged = sender as CheckBoxX;
				if (checkBoxChanged == null)
					return;
				// The check runs after the change, so AreCheckBoxesValid counts only the boxes
				// still checked; if none are left, the box is checked again. That raises
				// CheckedChanged once more, which takes the checked path and sends the request
				// with the restored selection.
				if (checkBoxChanged.Checked == false)
				{
					if (!AreCheckBoxesValid())
					{
						checkBoxChanged.Checked = !checkBoxChanged.Checked;
						return;
					}
				}
				var requestData = new ChangeGroupFilterRequest
				{
					IncidentViewType = (Int32)CurrentIncidentsView,
					GroupByColumns = GetGroupBySelection(CurrentIncidentsView)
				};

				// The request travels as the Tag of the GroupBy operation and is set before
				// InvokeOperation so listeners can read it.
				CurrentToolbarOperations.IncidentsOperations[eToolBarIncidentsOperations.GroupBy].Tag = requestData;
				CurrentToolbarOperations.IncidentsOperations.InvokeOperation(eToolBarIncidentsOperations.GroupBy);
			}
			catch (Exception ex)
			{
				log.Error("Error during change groups selection.", ex);
				MessageBoxEx.Show("Error during change group selection.\r\n" + sxDebug.GetRecursiveException(ex));
			}
		}

		public List<string> GetGroupBySelection(eIncidentType ViewType)
		{
			List<string> GroupByFilter = new List<string>();
			// The dictionary indexer throws for a type not built in Init, so the null test covers
			// only a null stored TabItem.
			TabItem selectedTab = _incidentsTabViews[ViewType];
			if (selectedTab != null)
			{
				Panel tabPage = selectedTab.AttachedControl as Panel;
				PanelEx panelControl;
				if (FindControlFromTabPageControls(tabPage.Controls, out panelControl))
				{
					foreach (var cb in panelControl.Controls)
					{
						if (cb is CheckBoxX)
						{
							var chk = cb as CheckBoxX;
							if (chk.Checked)
							{
								// Keys come out in the panel's control order, which is the order
								// the checkboxes were added.
								GroupByFilter.Add(Convert.ToString(chk.Tag));
							}
						}
					}	
				}
			}
			
			return GroupByFilter;
		}

		private bool AreCheckBoxesValid()
		{
			TabItem selectedTab = _incidentsTabViews[CurrentIncidentsView];
			int checkBoxFilterCount = 0;
			Panel tabPage = selectedTab.AttachedControl as Panel;
			PanelEx panelControl;
			if (FindControlFromTabPageControls(tabPage.Controls, out panelControl))
			{
				foreach (var cb in panelControl.Controls)
				{
					if (cb is CheckBoxX && ((cb as CheckBoxX).Checked))
					{
						checkBoxFilterCount++;
					}
				}
			}
			// True when at least one checkbox on the current view's panel is checked; also false
			// when no panel is found.
			if (checkBoxFilterCount >= 1)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Control must contains only one panel control which contains the checkboxes. 
		/// </summary>
		/// <param name="controlCollection"></param>
		/// <param name="tablePanel"></param>
		/// <returns></returns>
		private bool FindControlFromTabPageControls(Control.ControlCollection controlCollection, out PanelEx tablePanel)
		{
			tablePanel = null;
			// Returns the first PanelEx among the page's direct children; a page without one
			// yields false and a null panel.
			var result = from control in controlCollection.OfType<PanelEx>() select control;
			if (result == null)
				return false;

			tablePanel = result.FirstOrDefault();
			if (tablePanel == null)
				return false;

			return true;
		}

		private void ChangeView(ChangeIncidentViewEventArgs e)
		{
			
			// All pages are hidden first so that only the requested page stays visible. An id with
			// no page makes the indexer below throw, and the OperationInvoked catch reports it.
			RemoveAllTabsFromSelection();
			eIncidentType tabType = (eIncidentType)e.IncidentTypeId;			
			CurrentIncidentsView = tabType;
			
			_incidentsTabViews[tabType].Visible = true;
			
			this.Refresh();
		}

		private void RemoveAllTabsFromSelection()
		{
			foreach (TabItem t in _incidentsTabViews.Values)
			{
				t.Visible = false;
			}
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
			this.tabControl1 = new DevComponents.DotNetBar.TabControl();
			((System.ComponentModel.ISupportInitialize)(this.tabControl1)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.BackColor = System.Drawing.Color.White;
			this.tabControl1.CanReorderTabs = true;
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.ForeColor = System.Drawing.Color.Black;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.tabControl1.SelectedTabIndex = -1;
			this.tabControl1.Size = new System.Drawing.Size(358, 454);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.TabLayoutType = eTabLayoutType.FixedWithNavigationBox;
			this.tabControl1.TabsVisible = false;
			this.tabControl1.Text = "tabControl1";
			// 
			// ucIncidentsGroupBy
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "ucIncidentsGroupBy";
			this.Size = new System.Drawing.Size(358, 454);
			((System.ComponentModel.ISupportInitialize)(this.tabControl1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private DevComponents.DotNetBar.TabControl tabControl1;
	}
}
