/*
 * Hosts two RightGrid controls in a horizontal SplitContainer, the files grid in Panel1 and the
 * folders grid in Panel2, and shows one of them by collapsing the other panel. Init must run
 * before any data is shown: it builds both grids' tables and starts with the folders panel
 * visible. ShowFiles and ShowFolders set IsFilesGrid, and TableControl, RefreshSettings and
 * DoExport use that flag to reach the grid on show. A right click on either grid selects the
 * clicked record, stores it in CurrentRecord and raises one of three events so the owner can open
 * a context menu. Cell editing is cancelled, and activation is forced to column 0.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Drawing;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;

using CalnoRix.General;
using CalnoRix.Configuration;
using Dashboards.Shared;
using CalnoRix.FileMasterShared;
using CalnoRix.FileMasterEngine;

using paConsole.UI;

using DevComponents.DotNetBar;

using log4net;

namespace CalnoRix.FileMasterUI.Controls
{
	public class ucGrids : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Defaults to false, so until ShowFiles runs, TableControl, RefreshSettings and DoExport
		/// all act on the folders grid.
		/// </summary>
		private bool _isFilesGrid;

		public bool IsFilesGrid
		{
			get { return _isFilesGrid; }
			private set { _isFilesGrid = value; }
		}

		/// <summary>
		/// Returns null when the selected grid has not been created. The setter is empty, so any
		/// assignment is discarded.
		/// </summary>
		public GridTableControl TableControl
		{
			get
			{
				if (IsFilesGrid)
				{
					return (FilesGrid != null) ?
						FilesGrid.TableControl : null;
				}
				else
				{
					return (FoldersGrid != null) ?
						FoldersGrid.TableControl : null;
				}
			}
			private set { }
		}


		#region Member Variables

		// Logger
		private static readonly ILog log = LogManager.GetLogger(typeof(ucGrids));

		/// <summary>
		/// Set by both mouse-down handlers to the last right-clicked record from either grid.
		/// ClearAll does not reset it.
		/// </summary>
		private Record _currentRecord;
		public Record CurrentRecord
		{
			get { return _currentRecord; }
			set
			{
				_currentRecord = value;
			}
		}

		public static Color visualHoverColor = Color.FromArgb(255, 180, 0);
		public static Color visualColorPressed = Color.FromArgb(253, 143, 0);

		private static Color visualAccent = Color.FromArgb(42, 191, 241);

		public static Color headerBlue = PaintUtils.HeaderBlueColor;

		private static Color visualBackground = Color.FromArgb(244, 244, 244);

		/// <summary>
		/// Raised with this control as sender and the grid's mouse arguments. Files records whose
		/// Size is not "N/A" get the files menu, folder records whose Exist is not "No" get the
		/// folders menu, and every other clicked record gets the remove-instance menu.
		/// </summary>
		public event EventHandler<GridTableControlMouseEventArgs> ShowFilesMenue;
		public event EventHandler<GridTableControlMouseEventArgs> ShowFoldersMenue;
		public event EventHandler<GridTableControlMouseEventArgs> ShowRemoveInstanceMenu;
		private SplitContainer splitContainer1;
		private System.ComponentModel.IContainer components;
		private RightGrid FilesGrid;
		private RightGrid FoldersGrid;

		#endregion

		#region Constructor/Destructor
		public ucGrids()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The panel flags here show the folders grid until ShowFiles or ShowFolders is called.
		/// </summary>
		public void Init(ProviderType descriptorsTypeToShow)
		{
			FilesGrid.InitFilesGridTables();
			FoldersGrid.InitFoldersGridTables();

			splitContainer1.Panel1Collapsed = true;
			splitContainer1.Panel2Collapsed = false;

			FilesGrid.SetDescriptorsTypeVisibility(descriptorsTypeToShow);
			FoldersGrid.SetDescriptorsTypeVisibility(descriptorsTypeToShow);
		}

		public void ClearAll()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this))
				return;

			FilesGrid.ClearFiles();
			FoldersGrid.ClearFolders();
		}

		/// <summary>
		/// These file lookups always go to the files grid, whichever grid is currently shown.
		/// </summary>
		public ProviderDescriptor GetCurrentlySelectedInstance(out ProviderFileInfo fileInfo, ProviderType type)
		{
			return FilesGrid.GetCurrentlySelectedInstance(out fileInfo, type);
		}

		public ProviderDescriptor[] GetCurrentlySelectedfilesInstances(out ProviderFileInfo fileInfo, ProviderType type)
		{
			return FilesGrid.GetCurrentlySelectedFilesInstances(out fileInfo, type);
		}

		internal string GetFileStatusText(ProviderType providerType)
		{
			return FilesGrid.GetStatusText(providerType);
		}

		internal string GetFileButtonVisibleText(ProviderType providerType)
		{
			return FilesGrid.GetFileButtonVisibleText(providerType);
		}

		internal string GetFolderButtonVisibleText(ProviderType providerType)
		{
			return FoldersGrid.GetFolderButtonVisibleText(providerType);
		}

		public ProviderDescriptor GetCurrentlySelectedFolder(out ProviderFolderInfo folderInfo, ProviderType type)
		{
			return FoldersGrid.GetCurrentlySelectedFolder(out folderInfo, type);
		}

		public ProviderDescriptor[] GetCurrentlySelectedFolderInstances(out ProviderFolderInfo folderInfo, ProviderType type)
		{
			return FoldersGrid.GetCurrentlySelectedFolderInstances(out folderInfo, type);
		}

		public void ShowFiles(string path, Dictionary<ProviderDescriptor, ProviderFileInfo> files, ProviderDescriptor[] instances, CompareFilesParameters fileParams)
		{
			// The flag is set before the panels are swapped, so later refresh and export calls
			// target this grid.
			IsFilesGrid = true;

			splitContainer1.Panel1Collapsed = false;
			splitContainer1.Panel2Collapsed = true;

			FilesGrid.ShowFiles(path, files, instances, fileParams);
		}

		public void ShowFolders(EngineFolderInfo folderInfo, ProviderDescriptor[] allInstances, CompareFilesParameters fileParams)
		{
			IsFilesGrid = false;

			splitContainer1.Panel1Collapsed = true;
			splitContainer1.Panel2Collapsed = false;

			FoldersGrid.ShowFolders(folderInfo, allInstances, fileParams);
		}

		private void OnShowRemoveInstanceMenu(GridTableControlMouseEventArgs e)
		{
			// Raising the event only when it has subscribers avoids a null delegate call when
			// nobody is listening.
			if (ShowRemoveInstanceMenu != null)
			{
				ShowRemoveInstanceMenu(this, e);
			}
		}


		private void OnShowFilesMenue(GridTableControlMouseEventArgs e)
		{
			if (ShowFilesMenue != null)
			{
				ShowFilesMenue(this, e);
			}
		}

		private void OnShowFoldersMenue(GridTableControlMouseEventArgs e)
		{
			if (ShowFoldersMenue != null)
			{
				ShowFoldersMenue(this, e);
			}
		}

		internal void RefreshSettings(CompareFilesParameters fileParams)
		{
			// Any exception is written to Trace and swallowed, so the caller never sees a failed
			// refresh.
			try
			{
				if (IsFilesGrid)
				{
					FilesGrid.RefreshShowFiles(fileParams);
				}
				else
				{
					FoldersGrid.RefreshShowFolders(fileParams);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(sxEventLog.GetExceptionDescription(ex, true));
			}
		}
		#endregion

		#region Methods

		private void FilesGrid_MouseDown(object sender, GridTableControlMouseEventArgs e)
		{


			if (e.Inner.Button == MouseButtons.Right)
			{
				if (e.TableControl == null || e.TableControl.TableDescriptor == null)
					return;

				// True when Ctrl or Shift is held. In that case the hit test below is skipped, so
				// the selection stays as it is and no menu event is raised.
				bool control = ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.Shift) != 0) ? true : false;

				// GroupDropPanel is not being calculated by MouseCoordinustes
				int locY = e.Inner.Y;
				if (FilesGrid.GroupDropPanel.Visible)
					locY += FilesGrid.GroupDropPanel.Height;

				Point pt = e.Inner.Location;
				pt.Y = locY;


				int row, col;
				// The row index from the hit test is used directly as an index into
				// DisplayElements.
				if (!control && e.TableControl.PointToRowCol(e.Inner.Location, out row, out col))
				{
					Element el = null;
					// A row beyond the display elements leaves el null, and the click is then
					// ignored.
					if (FilesGrid.Table.DisplayElements.Count > row)
						el = FilesGrid.Table.DisplayElements[row];

					// Only record rows react. Captions and other elements fall through with no
					// event.
					if (el != null && el.IsRecord())
					{
						// Select just the one right-clicked upon
						Record record = el.GetRecord();
						// If the clicked record is already selected, the existing selection is
						// kept. Otherwise it is replaced by just this record.
						if (!FilesGrid.Table.SelectedRecords.Contains(record))
						{
							FilesGrid.Table.SelectedRecords.Clear();
							FilesGrid.Table.SelectedRecords.Add(record);
						}

						if (record != null)
						{
							this.CurrentRecord = record;

							// The "as" cast turns a non-string Size into null, which is not "N/A",
							// so such a record still opens the files menu.
							if (record.GetValue("Size") as string != "N/A")
							{
								OnShowFilesMenue(e);
								return;
							}
							else
							{
								OnShowRemoveInstanceMenu(e);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors FilesGrid_MouseDown for the folders grid, with the choice based on the Exist
		/// column instead of Size.
		/// </summary>
		private void FoldersGrid_MouseDown(object sender, GridTableControlMouseEventArgs e)
		{
			if (e.Inner.Button == MouseButtons.Right)
			{
				if (e.TableControl == null || e.TableControl.TableDescriptor == null)
					return;

				bool control = ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.Shift) != 0) ? true : false;

				// GroupDropPanel is not being calculated by MouseCoordinustes
				int locY = e.Inner.Y;
				if (FoldersGrid.GroupDropPanel.Visible)
					locY += FoldersGrid.GroupDropPanel.Height;

				Point pt = e.Inner.Location;
				pt.Y = locY;


				int row, col;
				if (!control && e.TableControl.PointToRowCol(e.Inner.Location, out row, out col))
				{
					Element el = null;
					if (FoldersGrid.Table.DisplayElements.Count > row)
						el = FoldersGrid.Table.DisplayElements[row];

					if (el != null && el.IsRecord())
					{
						// Select just the one right-clicked upon
						Record record = el.GetRecord();
						if (!FoldersGrid.Table.SelectedRecords.Contains(record))
						{
							FoldersGrid.Table.SelectedRecords.Clear();
							FoldersGrid.Table.SelectedRecords.Add(record);
						}

						if (record != null)
						{
							this.CurrentRecord = record;
							// For example, an Exist value of "Yes" opens the folders menu, while
							// "No" opens the remove-instance menu.
							if (record.GetValue("Exist") as string != "No")
							{
								OnShowFoldersMenue(e);
								return;
							}
							else
							{
								this.OnShowRemoveInstanceMenu(e);
							}
						}
					}
				}
			}

		}
		/// <summary>
		/// Whatever column is clicked, the current cell moves to column 0.
		/// </summary>
		private void grid_CurrentCellActivating(object sender,
			  GridTableControlCurrentCellActivatingEventArgs e)
		{
			e.Inner.ColIndex = 0;
		}

		/// <summary>
		/// Cancelling every edit start keeps both grids read-only for the user.
		/// </summary>
		private void grid_CurrentCellStartEditing(object sender,
			 GridTableControlCancelEventArgs e)
		{
			e.Inner.Cancel = true;
		}

		#endregion

		#region Export
		/// <summary>
		/// Exports the grid on show. IOExceptions get their own message title, and any other
		/// exception gets a generic one. Both kinds are logged and not rethrown.
		/// </summary>
		internal void DoExport()
		{
			try
			{
				if (IsFilesGrid)
				{
					FilesGrid.Export();
				}
				else
				{
					FoldersGrid.Export();
				}
			}
			catch (System.IO.IOException err)
			{
				MessageBoxEx.Show(
							  "An error occurred during export:\r\n" + err.Message,
							  "Error On Export to Excel",
							  MessageBoxButtons.OK,
							  MessageBoxIcon.Error);
				log.Error("Error exporting to excel", err);
			}
			catch (Exception err)
			{
				// something went terribly wrong...
				MessageBoxEx.Show(
							  "Unexpected error while export to excel.Error Message: " + err.Message,
							  "ZalriVio Controllers",
							  MessageBoxButtons.OK,
							  MessageBoxIcon.Error);
				log.Error("Error exporting to excel", err);
			}
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Container components are released only on an explicit dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.FilesGrid = new RightGrid();
			this.FoldersGrid = new RightGrid();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FilesGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.FoldersGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.FilesGrid);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.AutoScroll = true;
			this.splitContainer1.Panel2.Controls.Add(this.FoldersGrid);
			this.splitContainer1.Size = new System.Drawing.Size(1092, 520);
			this.splitContainer1.SplitterDistance = 267;
			this.splitContainer1.TabIndex = 0;
			// 
			// FilesGrid
			// 
			this.FilesGrid.AllowResetTableDescriptorWhenDataSourceSetNull = false;
			this.FilesGrid.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
			this.FilesGrid.Appearance.GroupCaptionCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
			this.FilesGrid.Appearance.AnyCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.White);
			this.FilesGrid.BackColor = System.Drawing.Color.White;
			this.FilesGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.FilesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FilesGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FilesGrid.FreezeCaption = false;
			this.FilesGrid.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Metro;
			this.FilesGrid.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Metro;
			this.FilesGrid.HorizontalThumbTrack = false;
			this.FilesGrid.Location = new System.Drawing.Point(0, 0);
			this.FilesGrid.Name = "filesGrid";
			this.FilesGrid.ShowGroupDropArea = true;
			this.FilesGrid.Size = new System.Drawing.Size(1092, 267);
			this.FilesGrid.TabIndex = 0;
			this.FilesGrid.TableDescriptor.TableOptions.AllowDragColumns = true;
			this.FilesGrid.TableDescriptor.TableOptions.AllowDropDownCell = true;
			this.FilesGrid.TableDescriptor.TableOptions.AllowMultiColumnSort = true;
			this.FilesGrid.TableDescriptor.TableOptions.ColumnsMaxLengthFirstNRecords = -1;
			this.FilesGrid.TableOptions.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
			this.FilesGrid.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
			this.FilesGrid.Text = "rightGrid1";
			this.FilesGrid.VersionInfo = "1.0.0.0";
			this.FilesGrid.VerticalThumbTrack = false;
			this.FilesGrid.WantTabKey = false;
			this.FilesGrid.TableControlMouseDown += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlMouseEventHandler(this.FilesGrid_MouseDown);
			this.FilesGrid.TableControlCurrentCellStartEditing += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.grid_CurrentCellStartEditing);
			this.FilesGrid.TableControlCurrentCellActivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventHandler(this.grid_CurrentCellActivating);
			this.FilesGrid.TableControl.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Metro;
			// 
			// foldersGrid
			// 
			this.FoldersGrid.AllowResetTableDescriptorWhenDataSourceSetNull = false;
			this.FoldersGrid.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
			this.FoldersGrid.Appearance.GroupCaptionCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
			this.FoldersGrid.Appearance.AnyCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.White);
			this.FoldersGrid.BackColor = System.Drawing.Color.White;
			this.FoldersGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.FoldersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FoldersGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FoldersGrid.FreezeCaption = false;
			this.FoldersGrid.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Metro;
			this.FoldersGrid.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Metro;
			this.FoldersGrid.HorizontalThumbTrack = false;
			this.FoldersGrid.Location = new System.Drawing.Point(0, 0);
			this.FoldersGrid.Name = "foldersGrid";
			this.FoldersGrid.ShowGroupDropArea = true;
			this.FoldersGrid.Size = new System.Drawing.Size(1092, 267);
			this.FoldersGrid.TabIndex = 0;
			this.FoldersGrid.TableDescriptor.TableOptions.AllowDragColumns = true;
			this.FoldersGrid.TableDescriptor.TableOptions.AllowDropDownCell = true;
			this.FoldersGrid.TableDescriptor.TableOptions.AllowMultiColumnSort = true;
			this.FoldersGrid.TableDescriptor.TableOptions.ColumnsMaxLengthFirstNRecords = -1;
			this.FoldersGrid.TableOptions.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
			this.FoldersGrid.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
			this.FoldersGrid.Text = "rightGrid2";
			this.FoldersGrid.VersionInfo = "1.0.0.0";
			this.FoldersGrid.VerticalThumbTrack = false;
			this.FoldersGrid.WantTabKey = false;
			this.FoldersGrid.TableControlMouseDown += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlMouseEventHandler(this.FoldersGrid_MouseDown);
			this.FoldersGrid.TableControlCurrentCellStartEditing += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.grid_CurrentCellStartEditing);
			this.FoldersGrid.TableControlCurrentCellActivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventHandler(this.grid_CurrentCellActivating);
			this.FoldersGrid.TableControl.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Metro;
			// 
			// ucGrids
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ucGrids";
			this.Size = new System.Drawing.Size(1092, 520);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.FilesGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.FoldersGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
