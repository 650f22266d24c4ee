namespace paConsole.UI.Incidents {
	partial class ucIncidentsGrid {
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code
		private void InitializeComponent() {
			this.oGrid = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
			((System.ComponentModel.ISupportInitialize)(this.oGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// oGrid
			// 
			this.oGrid.Appearance.AnyCell.DropDownStyle = Syncfusion.Windows.Forms.Grid.GridDropDownStyle.Exclusive;
			this.oGrid.AutoPopulateRelations = false;
			this.oGrid.BackColor = System.Drawing.SystemColors.Window;
			this.oGrid.ChildGroupOptions.ShowColumnHeaders = true;
			this.oGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oGrid.ForeColor = System.Drawing.Color.Black;
			this.oGrid.Location = new System.Drawing.Point(0, 0);
			this.oGrid.Name = "oGrid";
			this.oGrid.Size = new System.Drawing.Size(518, 419);
			this.oGrid.TabIndex = 0;
			this.oGrid.TableDescriptor.AllowEdit = false;
			this.oGrid.TableDescriptor.AllowNew = false;
			this.oGrid.TableDescriptor.AllowRemove = false;
			this.oGrid.TableOptions.ColumnsMaxLengthStrategy = Syncfusion.Windows.Forms.Grid.Grouping.GridColumnsMaxLengthStrategy.FirstNRecords;
			this.oGrid.TableOptions.VerticalPixelScroll = false;
			this.oGrid.Text = "gridGroupingControl1";
			this.oGrid.VersionInfo = "9.303.0.61";
			this.oGrid.TableControlMouseDown += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlMouseEventHandler(this.oGrid_TableControlMouseDown);
			this.oGrid.TableControlCellDoubleClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.oGrid_TableControlCellDoubleClick);
			this.oGrid.SelectedRecordsChanged += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(this.oGrid_SelectedRecordsChanged);
			// 
			// ucIncidentsGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.oGrid);
			this.Name = "ucIncidentsGrid";
			this.Size = new System.Drawing.Size(518, 419);
			((System.ComponentModel.ISupportInitialize)(this.oGrid)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		protected Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl oGrid;
	}
}
