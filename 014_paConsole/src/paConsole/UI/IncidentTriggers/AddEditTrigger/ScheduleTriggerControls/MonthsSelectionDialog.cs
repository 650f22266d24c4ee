/*
 * A modal month picker that edits an eMonthsFlags bit set through twelve check boxes, cbx1 to
 * cbx12. The caller calls Init with the current months, shows the dialog, and reads Months once it
 * closes with OK. Every check box shares one CheckedChanged handler. The handler works out the
 * box's month from the digits in its control name and sets or clears that bit in _months. Enter
 * and Esc are wired to OK and Cancel through AcceptButton and CancelButton.
 */
using DevComponents.DotNetBar.Metro;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.ScheduleTriggerControls
{
    public class MonthsSelectionDialog : MetroForm
    {
        /// <summary>
        /// The bit set the dialog is editing, kept up to date on every check box change, so it
        /// always matches what is ticked.
        /// </summary>
        private ZalriVio.Common.Enums.eMonthsFlags _months;

        #region Control Declarations

        private System.ComponentModel.IContainer components;
        private CheckBox cbx6;
        private CheckBox cbx5;
        private CheckBox cbx4;
        private CheckBox cbx3;
        private CheckBox cbx2;
        private CheckBox cbx1;
        private Button btnCancel;
        private Button btnOk;
        private CheckBox cbx12;
        private CheckBox cbx11;
        private CheckBox cbx10;
        private CheckBox cbx9;
        private CheckBox cbx8;
        private CheckBox cbx7;
        #endregion

        public MonthsSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the raw integer value of the flags, so the caller must convert it back to
        /// eMonthsFlags if it needs the enum.
        /// </summary>
        public int Months
        {
            get
            {
                return (int) _months;
            }
        }

        /// <summary>
        /// _months is assigned before the boxes are ticked, so each CheckedChanged raised here ORs
        /// in a bit that is already set and leaves the value unchanged. Init only ticks boxes and
        /// never clears one.
        /// </summary>
        public void Init(ZalriVio.Common.Enums.eMonthsFlags months)
        {
            _months = months;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.January) != 0)
                cbx1.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.February) != 0)
                cbx2.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.March) != 0)
                cbx3.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.April) != 0)
                cbx4.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.May) != 0)
                cbx5.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.June) != 0)
                cbx6.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.July) != 0)
                cbx7.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.August) != 0)
                cbx8.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.September) != 0)
                cbx9.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.October) != 0)
                cbx10.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.November) != 0)
                cbx11.Checked = true;
            if ((months & ZalriVio.Common.Enums.eMonthsFlags.December) != 0)
                cbx12.Checked = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Setting DialogResult before Close lets the caller of ShowDialog tell OK from Cancel;
        /// Months is valid in either case but only meaningful after OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cbx_CheckedChanged(object sender, EventArgs e)
        {
            var cbx = sender as CheckBox;
            if(cbx == null)
                return;

            // The month number comes from the control name, for example "cbx3" becomes 3. That
            // number is cast to eMonthsEnum and converted to a flag. Renaming a box to a name
            // without a trailing number makes Convert.ToInt32 throw.
            ZalriVio.Common.Enums.eMonthsFlags month = CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.MonthEnumToFlags((CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eMonthsEnum)Convert.ToInt32(cbx.Name.Replace("cbx", string.Empty)));
            if (cbx.Checked)
            {
                _months |= month;
            }
            else
            {
                // Clears only this month's bit by ANDing with its complement; the enum is cast to
                // int here so that ~ can be applied to it.
                _months = (ZalriVio.Common.Enums.eMonthsFlags)((int)_months & ~(int)month);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbx6 = new System.Windows.Forms.CheckBox();
            this.cbx5 = new System.Windows.Forms.CheckBox();
            this.cbx4 = new System.Windows.Forms.CheckBox();
            this.cbx3 = new System.Windows.Forms.CheckBox();
            this.cbx2 = new System.Windows.Forms.CheckBox();
            this.cbx1 = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.cbx12 = new System.Windows.Forms.CheckBox();
            this.cbx11 = new System.Windows.Forms.CheckBox();
            this.cbx10 = new System.Windows.Forms.CheckBox();
            this.cbx9 = new System.Windows.Forms.CheckBox();
            this.cbx8 = new System.Windows.Forms.CheckBox();
            this.cbx7 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbx6
            // 
            this.cbx6.AutoSize = true;
            this.cbx6.BackColor = System.Drawing.Color.White;
            this.cbx6.ForeColor = System.Drawing.Color.Black;
            this.cbx6.Location = new System.Drawing.Point(25, 154);
            this.cbx6.Name = "cbx6";
            this.cbx6.Size = new System.Drawing.Size(49, 17);
            this.cbx6.TabIndex = 50;
            this.cbx6.Text = "June";
            this.cbx6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx6.UseVisualStyleBackColor = false;
            this.cbx6.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx5
            // 
            this.cbx5.AutoSize = true;
            this.cbx5.BackColor = System.Drawing.Color.White;
            this.cbx5.ForeColor = System.Drawing.Color.Black;
            this.cbx5.Location = new System.Drawing.Point(25, 125);
            this.cbx5.Name = "cbx5";
            this.cbx5.Size = new System.Drawing.Size(46, 17);
            this.cbx5.TabIndex = 49;
            this.cbx5.Text = "May";
            this.cbx5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx5.UseVisualStyleBackColor = false;
            this.cbx5.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx4
            // 
            this.cbx4.AutoSize = true;
            this.cbx4.BackColor = System.Drawing.Color.White;
            this.cbx4.ForeColor = System.Drawing.Color.Black;
            this.cbx4.Location = new System.Drawing.Point(25, 96);
            this.cbx4.Name = "cbx4";
            this.cbx4.Size = new System.Drawing.Size(46, 17);
            this.cbx4.TabIndex = 48;
            this.cbx4.Text = "April";
            this.cbx4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx4.UseVisualStyleBackColor = false;
            this.cbx4.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx3
            // 
            this.cbx3.AutoSize = true;
            this.cbx3.BackColor = System.Drawing.Color.White;
            this.cbx3.ForeColor = System.Drawing.Color.Black;
            this.cbx3.Location = new System.Drawing.Point(25, 67);
            this.cbx3.Name = "cbx3";
            this.cbx3.Size = new System.Drawing.Size(56, 17);
            this.cbx3.TabIndex = 47;
            this.cbx3.Text = "March";
            this.cbx3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx3.UseVisualStyleBackColor = false;
            this.cbx3.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx2
            // 
            this.cbx2.AutoSize = true;
            this.cbx2.BackColor = System.Drawing.Color.White;
            this.cbx2.ForeColor = System.Drawing.Color.Black;
            this.cbx2.Location = new System.Drawing.Point(25, 38);
            this.cbx2.Name = "cbx2";
            this.cbx2.Size = new System.Drawing.Size(67, 17);
            this.cbx2.TabIndex = 46;
            this.cbx2.Text = "February";
            this.cbx2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx2.UseVisualStyleBackColor = false;
            this.cbx2.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx1
            // 
            this.cbx1.AutoSize = true;
            this.cbx1.BackColor = System.Drawing.Color.White;
            this.cbx1.ForeColor = System.Drawing.Color.Black;
            this.cbx1.Location = new System.Drawing.Point(25, 9);
            this.cbx1.Name = "cbx1";
            this.cbx1.Size = new System.Drawing.Size(63, 17);
            this.cbx1.TabIndex = 45;
            this.cbx1.Text = "January";
            this.cbx1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx1.UseVisualStyleBackColor = false;
            this.cbx1.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(98, 224);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 44;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.White;
            this.btnOk.ForeColor = System.Drawing.Color.Black;
            this.btnOk.Location = new System.Drawing.Point(179, 224);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 43;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cbx12
            // 
            this.cbx12.AutoSize = true;
            this.cbx12.BackColor = System.Drawing.Color.White;
            this.cbx12.ForeColor = System.Drawing.Color.Black;
            this.cbx12.Location = new System.Drawing.Point(144, 154);
            this.cbx12.Name = "cbx12";
            this.cbx12.Size = new System.Drawing.Size(75, 17);
            this.cbx12.TabIndex = 57;
            this.cbx12.Text = "December";
            this.cbx12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx12.UseVisualStyleBackColor = false;
            this.cbx12.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx11
            // 
            this.cbx11.AutoSize = true;
            this.cbx11.BackColor = System.Drawing.Color.White;
            this.cbx11.ForeColor = System.Drawing.Color.Black;
            this.cbx11.Location = new System.Drawing.Point(144, 125);
            this.cbx11.Name = "cbx11";
            this.cbx11.Size = new System.Drawing.Size(75, 17);
            this.cbx11.TabIndex = 56;
            this.cbx11.Text = "November";
            this.cbx11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx11.UseVisualStyleBackColor = false;
            this.cbx11.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx10
            // 
            this.cbx10.AutoSize = true;
            this.cbx10.BackColor = System.Drawing.Color.White;
            this.cbx10.ForeColor = System.Drawing.Color.Black;
            this.cbx10.Location = new System.Drawing.Point(144, 96);
            this.cbx10.Name = "cbx10";
            this.cbx10.Size = new System.Drawing.Size(64, 17);
            this.cbx10.TabIndex = 55;
            this.cbx10.Text = "October";
            this.cbx10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx10.UseVisualStyleBackColor = false;
            this.cbx10.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx9
            // 
            this.cbx9.AutoSize = true;
            this.cbx9.BackColor = System.Drawing.Color.White;
            this.cbx9.ForeColor = System.Drawing.Color.Black;
            this.cbx9.Location = new System.Drawing.Point(144, 67);
            this.cbx9.Name = "cbx9";
            this.cbx9.Size = new System.Drawing.Size(77, 17);
            this.cbx9.TabIndex = 54;
            this.cbx9.Text = "September";
            this.cbx9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx9.UseVisualStyleBackColor = false;
            this.cbx9.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx8
            // 
            this.cbx8.AutoSize = true;
            this.cbx8.BackColor = System.Drawing.Color.White;
            this.cbx8.ForeColor = System.Drawing.Color.Black;
            this.cbx8.Location = new System.Drawing.Point(144, 38);
            this.cbx8.Name = "cbx8";
            this.cbx8.Size = new System.Drawing.Size(59, 17);
            this.cbx8.TabIndex = 53;
            this.cbx8.Text = "August";
            this.cbx8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx8.UseVisualStyleBackColor = false;
            this.cbx8.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // cbx7
            // 
            this.cbx7.AutoSize = true;
            this.cbx7.BackColor = System.Drawing.Color.White;
            this.cbx7.ForeColor = System.Drawing.Color.Black;
            this.cbx7.Location = new System.Drawing.Point(144, 9);
            this.cbx7.Name = "cbx7";
            this.cbx7.Size = new System.Drawing.Size(44, 17);
            this.cbx7.TabIndex = 52;
            this.cbx7.Text = "July";
            this.cbx7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx7.UseVisualStyleBackColor = false;
            this.cbx7.CheckedChanged += new System.EventHandler(cbx_CheckedChanged);
            // 
            // MonthsSelectionDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(256, 250);
            this.Controls.Add(this.cbx12);
            this.Controls.Add(this.cbx11);
            this.Controls.Add(this.cbx10);
            this.Controls.Add(this.cbx9);
            this.Controls.Add(this.cbx8);
            this.Controls.Add(this.cbx7);
            this.Controls.Add(this.cbx6);
            this.Controls.Add(this.cbx5);
            this.Controls.Add(this.cbx4);
            this.Controls.Add(this.cbx3);
            this.Controls.Add(this.cbx2);
            this.Controls.Add(this.cbx1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonthsSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Months Selection";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
