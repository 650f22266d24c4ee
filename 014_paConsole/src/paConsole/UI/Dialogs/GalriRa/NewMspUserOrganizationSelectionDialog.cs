/*
 * Shows the given organizations in a grid that allows only one selected row, and after OK exposes
 * that row's bound OrganizationDetails through SelectedOrganization for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using CalnoRix.ZalriVio.Client.CertificatesModel;

namespace paConsole.UI.Dialogs.GalriRa
{
	public class NewMspUserOrganizationSelectionDialog : MetroForm
	{

		private OrganizationDetails m_SelectedOrganization;

		private IContainer components;
		private Label lblOrganizationSelect;
		private DataGridViewX dataGridView1;
		private Button btnCancel1;
		private Button btnOK1;
		private DataGridViewTextBoxColumn OrganizationName;

		#region Constructors

		public NewMspUserOrganizationSelectionDialog(BindingList<OrganizationDetails> organizationsList)
		{
			InitializeComponent();

			this.dataGridView1.DataSource = organizationsList;

			// Runs after binding so the fill mode lands on whichever column ends up last, letting
			// it take the grid's spare width.
			this.dataGridView1.Columns[this.dataGridView1.Columns.Count - 1].AutoSizeMode =
				DataGridViewAutoSizeColumnMode.Fill;
		}

		#endregion

		#region Public Properties

		public OrganizationDetails SelectedOrganization
		{
			get { return m_SelectedOrganization; }
			private set { m_SelectedOrganization = value; }
		}

		#endregion

		#region Private Methods

		private void OK_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected. With none selected,
			// SelectedOrganization keeps its prior value (null at first), yet the result is still
			// OK.
			if (this.dataGridView1.SelectedRows.Count > 0)
			{
				this.SelectedOrganization = this.dataGridView1.SelectedRows[0].DataBoundItem as OrganizationDetails;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			// The Cancel button's own DialogResult is Cancel, so closing here reports Cancel to
			// the caller.
			this.Close();
		}

		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
			this.lblOrganizationSelect = new Label();
			this.dataGridView1 = new DataGridViewX();
			this.btnCancel1 = new Button();
			this.btnOK1 = new Button();
			this.OrganizationName = new DataGridViewTextBoxColumn();
			((ISupportInitialize)this.dataGridView1).BeginInit();
			this.SuspendLayout();
			// 
			// lblOrganizationSelect
			// 
			this.lblOrganizationSelect.AutoSize = true;
			this.lblOrganizationSelect.Location = new Point(25, 20);
			this.lblOrganizationSelect.Name = "lblOrganizationSelect";
			this.lblOrganizationSelect.Size = new Size(131, 13);
			this.lblOrganizationSelect.TabIndex = 2;
			this.lblOrganizationSelect.Text = "Please select an organization:";
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToOrderColumns = true;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridView1.BackgroundColor = Color.White;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.OrganizationName });
			cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			cellStyle.BackColor = SystemColors.Window;
			cellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			cellStyle.ForeColor = Color.Black;
			cellStyle.SelectionBackColor = SystemColors.Highlight;
			cellStyle.SelectionForeColor = Color.Black;
			cellStyle.WrapMode = DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = cellStyle;
			this.dataGridView1.GridColor = Color.FromArgb(170, 170, 170);
			this.dataGridView1.Location = new Point(27, 43);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new Size(553, 287);
			this.dataGridView1.TabIndex = 3;
			this.dataGridView1.TabStop = false;
			// 
			// btnCancel1
			// 
			this.btnCancel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel1.DialogResult = DialogResult.Cancel;
			this.btnCancel1.Location = new Point(505, 340);
			this.btnCancel1.Name = "btnCancel1";
			this.btnCancel1.Size = new Size(75, 23);
			this.btnCancel1.TabIndex = 0;
			this.btnCancel1.Text = "&Cancel";
			this.btnCancel1.UseVisualStyleBackColor = true;
			this.btnCancel1.Click += new EventHandler(this.Cancel_Click);
			// 
			// btnOK1
			// 
			this.btnOK1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK1.Location = new Point(415, 340);
			this.btnOK1.Name = "btnOK1";
			this.btnOK1.Size = new Size(75, 23);
			this.btnOK1.TabIndex = 1;
			this.btnOK1.Text = "&OK";
			this.btnOK1.UseVisualStyleBackColor = true;
			this.btnOK1.Click += new EventHandler(this.OK_Click);
			// 
			// OrganizationName
			// 
			this.OrganizationName.DataPropertyName = "Name";
			this.OrganizationName.HeaderText = "Organization Name";
			this.OrganizationName.Name = "OrganizationName";
			this.OrganizationName.ReadOnly = true;
			this.OrganizationName.Width = 400;
			// 
			// NewMspUserOrganizationSelectionDialog
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel1;
			this.ClientSize = new Size(604, 375);
			this.Controls.Add(this.btnOK1);
			this.Controls.Add(this.btnCancel1);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.lblOrganizationSelect);
			this.DoubleBuffered = true;
			this.ForeColor = Color.Black;
			this.Icon = global::paConsole.UI.Properties.Resources.Zalrivio;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OrganizationSelectionDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Organization Selection";
			((ISupportInitialize)this.dataGridView1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
