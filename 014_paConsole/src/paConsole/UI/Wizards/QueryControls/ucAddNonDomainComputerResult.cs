/*
 * Provides an editable grid where the user types computers by hand, one name per row with an
 * optional description. CellValidating writes an error text onto any row whose name is empty or
 * whose description is too long, and IsAllValid and IsSelectedValid check those texts.
 * SelectedMachines and AllMachines turn rows into ResultMachineInfo objects, skipping the blank
 * entry row at the bottom that GetNewRow finds. Clear, Start and FilteredMachines throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.Client.Query.Interfaces;
using CalnoRix.General;

namespace paConsole.UI.Wizards.QueryControls
{
    using ResultMachineInfo = CalnoRix.ZalriVio.Client.Query.ResultMachineInfo;
    using ResultMachineInfoCollection = CalnoRix.ZalriVio.Client.Query.ResultMachineInfoCollection;
    public class ucAddNonDomainComputerResult : ucBaseComputerResults, IResolveList
    {
        public ucAddNonDomainComputerResult()
        {
            InitializeComponent();
        }

        #region IResolveList Members

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public void Start(bool isLinuxDC = false)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region public properties
        public ResultMachineInfoCollection FilteredMachines
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Builds a new ResultMachineInfo for each selected row and uses the typed name for both
        /// Name and FQDN. Column 0 is the name and column 1 the description, following the
        /// designer's column order, and an empty description cell becomes an empty string.
        /// </summary>
        public ResultMachineInfoCollection SelectedMachines
        {
            get
            {
                var col = new ResultMachineInfoCollection();

                foreach (DataGridViewRow row in nonDomainComputersDataGrid.SelectedRows)
                {
                    // The placeholder row for new input holds no machine, so it is skipped.
                    if (row == GetNewRow())
                    {
                        continue;
                    }

                    var strComputerName = row.Cells[0].Value.ToString();
                    var strDescription = row.Cells[1].Value?.ToString() ?? string.Empty;

                    var mi = new ResultMachineInfo { Name = strComputerName, FQDN = strComputerName, Description = strDescription };
                    col.Add(mi);
                }

                return col;
            }
        }

        /// <summary>
        /// Same conversion as SelectedMachines, but over every row instead of the selection.
        /// </summary>
        public ResultMachineInfoCollection AllMachines
        {
            get
            {
                var col = new ResultMachineInfoCollection();

                foreach (DataGridViewRow row in nonDomainComputersDataGrid.Rows)
                {
                    if (row == GetNewRow())
                    {
                        continue;
                    }

                    var strComputerName = row.Cells[0].Value.ToString();
                    var strDescription = row.Cells[1].Value?.ToString() ?? string.Empty;

                    var mi = new ResultMachineInfo { Name = strComputerName, FQDN = strComputerName, Description = strDescription };
                    col.Add(mi);
                }

                return col;
            }
        }
        #endregion


        /// <summary>
        /// True when no row other than the placeholder carries an error text; rows never validated
        /// have none and pass.
        /// </summary>
        public bool IsAllValid()
        {
            foreach (DataGridViewRow row in nonDomainComputersDataGrid.Rows)
            {
                if (row == GetNewRow())
                {
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(row.ErrorText))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same error-text rule to the selected rows only.
        /// </summary>
        public bool IsSelectedValid()
        {
            foreach (DataGridViewRow row in nonDomainComputersDataGrid.SelectedRows)
            {
                if (!string.IsNullOrWhiteSpace(row.ErrorText))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets or clears the row's ErrorText without cancelling the edit, so the row stays marked
        /// until a later validation clears it. The name is checked first, so a row failing both
        /// checks shows only the name message.
        /// </summary>
        private void NonDomainComputersDataGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(nonDomainComputersDataGrid.Rows[e.RowIndex].Cells[0].Value?.ToString()))
            {
                nonDomainComputersDataGrid.Rows[e.RowIndex].ErrorText = "Computer Name must not be empty";
                return;
            }
            var strDescription = nonDomainComputersDataGrid.Rows[e.RowIndex].Cells[1].Value?.ToString() ?? string.Empty;
            // Descriptions of up to 255 characters pass; a 256-character one is flagged.
            if (strDescription.Length > 255)
            {
                nonDomainComputersDataGrid.Rows[e.RowIndex].ErrorText = "Description should be less than 255 characters";
                return;
            }

            nonDomainComputersDataGrid.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        /// <summary>
        /// GetLastRow with no state filter gives the index of the grid's last row, which is the
        /// new-row placeholder while users can add rows.
        /// </summary>
        private System.Windows.Forms.DataGridViewRow GetNewRow()
        {
            return nonDomainComputersDataGrid.Rows[nonDomainComputersDataGrid.Rows.GetLastRow(DataGridViewElementStates.None)];
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView nonDomainComputersDataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colComputerName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.nonDomainComputersDataGrid = new System.Windows.Forms.DataGridView();
            this.colComputerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.nonDomainComputersDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // nonDomainComputersDataGrid
            // 
            this.nonDomainComputersDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.nonDomainComputersDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.nonDomainComputersDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colComputerName,
            this.colDescription});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.nonDomainComputersDataGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.nonDomainComputersDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nonDomainComputersDataGrid.Location = new System.Drawing.Point(0, 0);
            this.nonDomainComputersDataGrid.Name = "nonDomainComputersDataGrid";
            this.nonDomainComputersDataGrid.RowHeadersWidth = 51;
            this.nonDomainComputersDataGrid.RowTemplate.Height = 24;
            this.nonDomainComputersDataGrid.Size = new System.Drawing.Size(592, 571);
            this.nonDomainComputersDataGrid.TabIndex = 0;
            this.nonDomainComputersDataGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.NonDomainComputersDataGrid_CellValidating);
            // 
            // colComputerName
            // 
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colComputerName.DefaultCellStyle = dataGridViewCellStyle2;
            this.colComputerName.HeaderText = "Machine DNS Name";
            this.colComputerName.MinimumWidth = 6;
            this.colComputerName.Name = "ComputerName";
            // 
            // colDescription
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colDescription.DefaultCellStyle = dataGridViewCellStyle3;
            this.colDescription.HeaderText = "Description";
            this.colDescription.MinimumWidth = 6;
            this.colDescription.Name = "Description";
            // 
            // ucAddNonDomainComputerResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nonDomainComputersDataGrid);
            this.Name = "ucAddNonDomainComputerResult";
            this.Size = new System.Drawing.Size(592, 571);
            ((System.ComponentModel.ISupportInitialize)(this.nonDomainComputersDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
