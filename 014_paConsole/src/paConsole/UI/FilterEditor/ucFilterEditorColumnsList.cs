/*
 * Shows field descriptors as a single-column list and reports the one the user picks. The
 * constructor adds the columns list and then the parent list, each sorted by header or by name.
 * Every row's Tag holds its descriptor, so the selection handler can raise ItemSelected with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema;
using System.Windows.Forms;

namespace paConsole.UI.FilterEditor
{
	public class ucFilterEditorColumnsList : UserControl
	{
		public ucFilterEditorColumnsList(bool isDisplayHeader, List<ZalriVioFieldDescriptor> columnsList, List<ZalriVioFieldDescriptor> parentList)
		{
			// required for Designer support
			InitializeComponent();

			// Must be set before the lists are added, since it picks both the sort key and the row
			// text. Neither list may be null.
			_isDisplayHeader = isDisplayHeader;
			CreateAndpopulateList(columnsList);
			CreateAndpopulateList(parentList);
			
		}
				
		/// <summary>
		/// Fires after a new item has been selected
		/// The selected item is sent as the second parameter. 
		/// </summary>
		public event EventHandler<ZalriVioFieldDescriptor> ItemSelected;
		private bool _isDisplayHeader;

		/// <summary>
		/// Adds the given columns to the list, ordered by their displayed text
		/// </summary>
		private void CreateAndpopulateList(List<ZalriVioFieldDescriptor> columnsList)
		{
			IOrderedEnumerable<ZalriVioFieldDescriptor> orderedColumsList = null;
      if (_isDisplayHeader)
      {
        orderedColumsList = columnsList.OrderBy(cud => cud.Header);
      }
      else
      {
        orderedColumsList = columnsList.OrderBy(cud => cud.Name);
      }

      foreach (ZalriVioFieldDescriptor column in orderedColumsList)
			{
				// Row text uses the same property as the sort, so rows appear in alphabetical
				// order within each list.
				ListViewItem item = new ListViewItem(_isDisplayHeader? column.Header : column.Name);
				item.Tag = column;
				lvColumns.Items.Add(item);
			}
		}
		
		private void lvColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The event also fires when the selection is cleared, and with hover selection on,
			// pointing at a row selects it.
			if (lvColumns.SelectedItems.Count <=0)
				return;

			ZalriVioFieldDescriptor columnsDescriptor = lvColumns.SelectedItems[0].Tag as ZalriVioFieldDescriptor;
			// Raised with the first selected row's descriptor, and only when the event has a
			// subscriber.
			if (columnsDescriptor != null && ItemSelected != null )
			{
				ItemSelected(this, columnsDescriptor);
			}
		}
	
		#region ---------- Designer Code -------------

		#region Component Designer generated code
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvColumns = new System.Windows.Forms.ListView();
			this.ObjectProperty = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// lvColumns
			// 
			this.lvColumns.AutoArrange = false;
			this.lvColumns.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(233)), ((System.Byte)(239)), ((System.Byte)(243)));
			this.lvColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																																								this.ObjectProperty});
			this.lvColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvColumns.FullRowSelect = true;
			this.lvColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvColumns.HideSelection = false;
			this.lvColumns.HoverSelection = true;
			this.lvColumns.Location = new System.Drawing.Point(0, 0);
			this.lvColumns.Name = "lvColumns";
			this.lvColumns.Size = new System.Drawing.Size(320, 350);
			this.lvColumns.TabIndex = 0;
			this.lvColumns.UseCompatibleStateImageBehavior = false;
			this.lvColumns.View = System.Windows.Forms.View.Details;
			this.lvColumns.SelectedIndexChanged += new System.EventHandler(this.lvColumns_SelectedIndexChanged);
			// 
			// ObjectProperty
			// 
			this.ObjectProperty.Width = 290;
			// 
			// ucFilterEditorColumnsList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvColumns);
			this.Name = "ucFilterEditorColumnsList";
			this.Size = new System.Drawing.Size(320, 350);
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lvColumns;
		private System.Windows.Forms.ColumnHeader ObjectProperty;

		#endregion 
	
	#endregion


	}
}
