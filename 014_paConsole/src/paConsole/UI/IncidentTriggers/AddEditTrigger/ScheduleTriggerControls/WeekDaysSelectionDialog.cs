/*
 * A modal weekday picker that edits an eDayOfWeek bit set through seven check boxes, cbx1 to cbx7.
 * The caller calls Init, shows the dialog, and reads WeekDays after it closes. Every box shares
 * one CheckedChanged handler. The handler turns the box's name into a System.DayOfWeek, maps that
 * to the matching eDayOfWeek flag with GetEDayOfWeek, and sets or clears that bit in _day.
 */
using DevComponents.DotNetBar.Metro;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static CalnoRix.ZalriVio.Client.ScheduleTriggerSettings;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.ScheduleTriggerControls
{
    public class WeekDaysSelectionDialog : MetroForm
    {
        /// <summary>
        /// The weekday bit set being edited, kept in step with the check boxes on every change.
        /// </summary>
        private eDayOfWeek _day;

        #region Control Declarations

        private System.ComponentModel.IContainer components;
        private CheckBox cbx7;
        private CheckBox cbx6;
        private CheckBox cbx5;
        private CheckBox cbx4;
        private CheckBox cbx3;
        private CheckBox cbx2;
        private CheckBox cbx1;
        private Button btnCancel;
        private Button btnOk;

        #endregion

        public WeekDaysSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the flags as a plain int, which callers must convert back to eDayOfWeek
        /// themselves.
        /// </summary>
        public int WeekDays
        {
            get
            {
                return (int) _day;
            }
        }

        /// <summary>
        /// _day is set first, so the CheckedChanged events raised by ticking the boxes only OR in
        /// bits already present. Boxes are ticked here, never cleared.
        /// </summary>
        public void Init(eDayOfWeek day)
        {
            _day = day;
            if ((day & eDayOfWeek.Sunday) != 0)
                cbx1.Checked = true;
            if ((day & eDayOfWeek.Monday) != 0)
                cbx2.Checked = true;
            if ((day & eDayOfWeek.Tuesday) != 0)
                cbx3.Checked = true;
            if ((day & eDayOfWeek.Wednesday) != 0)
                cbx4.Checked = true;
            if ((day & eDayOfWeek.Thursday) != 0)
                cbx5.Checked = true;
            if ((day & eDayOfWeek.Friday) != 0)
                cbx6.Checked = true;
            if ((day & eDayOfWeek.Saturday) != 0)
                cbx7.Checked = true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void cbx_CheckedChanged(object sender, EventArgs e)
        {
            var cbx = sender as CheckBox;
            if(cbx == null)
                return;

            // The name's digits are shifted down by one so they match System.DayOfWeek, which
            // starts at Sunday = 0. For example, "cbx1" gives 0 (Sunday) and "cbx7" gives 6
            // (Saturday), matching the box captions.
            DayOfWeek day = (DayOfWeek)(Convert.ToInt32(cbx.Name.Replace("cbx", string.Empty)) - 1);
            eDayOfWeek newDay = GetEDayOfWeek(day);
            if (cbx.Checked)
            {
                _day |= newDay;
            }
            else
            {
                // Removes just this day's bit; the int cast makes the bitwise complement possible.
                _day = (eDayOfWeek)((int)_day & ~(int)newDay);
            }
        }

        /// <summary>
        /// Maps System.DayOfWeek to the eDayOfWeek flag of the same name. This is needed because
        /// the two enums' values differ, so a direct cast would give the wrong bit.
        /// </summary>
        private eDayOfWeek GetEDayOfWeek(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Friday:
                    return eDayOfWeek.Friday;

                case DayOfWeek.Monday:
                    return eDayOfWeek.Monday;

                case DayOfWeek.Saturday:
                    return eDayOfWeek.Saturday;

                case DayOfWeek.Sunday:
                    return eDayOfWeek.Sunday;

                case DayOfWeek.Thursday:
                    return eDayOfWeek.Thursday;

                case DayOfWeek.Tuesday:
                    return eDayOfWeek.Tuesday;

                case DayOfWeek.Wednesday:
                    return eDayOfWeek.Wednesday;

                // Any value outside 0 to 6 yields None, so a box with a higher number, such as
                // "cbx8" giving 7, would change nothing when ORed or cleared.
                default:
                    return eDayOfWeek.None;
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
            this.cbx7 = new System.Windows.Forms.CheckBox();
            this.cbx6 = new System.Windows.Forms.CheckBox();
            this.cbx5 = new System.Windows.Forms.CheckBox();
            this.cbx4 = new System.Windows.Forms.CheckBox();
            this.cbx3 = new System.Windows.Forms.CheckBox();
            this.cbx2 = new System.Windows.Forms.CheckBox();
            this.cbx1 = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbx7
            // 
            this.cbx7.AutoSize = true;
            this.cbx7.BackColor = System.Drawing.Color.White;
            this.cbx7.ForeColor = System.Drawing.Color.Black;
            this.cbx7.Location = new System.Drawing.Point(12, 186);
            this.cbx7.Name = "cbx7";
            this.cbx7.Size = new System.Drawing.Size(68, 17);
            this.cbx7.TabIndex = 42;
            this.cbx7.Text = "Saturday";
            this.cbx7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx7.UseVisualStyleBackColor = false;
            this.cbx7.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx6
            // 
            this.cbx6.AutoSize = true;
            this.cbx6.BackColor = System.Drawing.Color.White;
            this.cbx6.ForeColor = System.Drawing.Color.Black;
            this.cbx6.Location = new System.Drawing.Point(12, 157);
            this.cbx6.Name = "cbx6";
            this.cbx6.Size = new System.Drawing.Size(54, 17);
            this.cbx6.TabIndex = 41;
            this.cbx6.Text = "Friday";
            this.cbx6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx6.UseVisualStyleBackColor = false;
            this.cbx6.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx5
            // 
            this.cbx5.AutoSize = true;
            this.cbx5.BackColor = System.Drawing.Color.White;
            this.cbx5.ForeColor = System.Drawing.Color.Black;
            this.cbx5.Location = new System.Drawing.Point(12, 128);
            this.cbx5.Name = "cbx5";
            this.cbx5.Size = new System.Drawing.Size(70, 17);
            this.cbx5.TabIndex = 40;
            this.cbx5.Text = "Thursday";
            this.cbx5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx5.UseVisualStyleBackColor = false;
            this.cbx5.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx4
            // 
            this.cbx4.AutoSize = true;
            this.cbx4.BackColor = System.Drawing.Color.White;
            this.cbx4.ForeColor = System.Drawing.Color.Black;
            this.cbx4.Location = new System.Drawing.Point(12, 99);
            this.cbx4.Name = "cbx4";
            this.cbx4.Size = new System.Drawing.Size(83, 17);
            this.cbx4.TabIndex = 39;
            this.cbx4.Text = "Wednesday";
            this.cbx4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx4.UseVisualStyleBackColor = false;
            this.cbx4.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx3
            // 
            this.cbx3.AutoSize = true;
            this.cbx3.BackColor = System.Drawing.Color.White;
            this.cbx3.ForeColor = System.Drawing.Color.Black;
            this.cbx3.Location = new System.Drawing.Point(12, 70);
            this.cbx3.Name = "cbx3";
            this.cbx3.Size = new System.Drawing.Size(67, 17);
            this.cbx3.TabIndex = 38;
            this.cbx3.Text = "Tuesday";
            this.cbx3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx3.UseVisualStyleBackColor = false;
            this.cbx3.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx2
            // 
            this.cbx2.AutoSize = true;
            this.cbx2.BackColor = System.Drawing.Color.White;
            this.cbx2.ForeColor = System.Drawing.Color.Black;
            this.cbx2.Location = new System.Drawing.Point(12, 41);
            this.cbx2.Name = "cbx2";
            this.cbx2.Size = new System.Drawing.Size(64, 17);
            this.cbx2.TabIndex = 37;
            this.cbx2.Text = "Monday";
            this.cbx2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx2.UseVisualStyleBackColor = false;
            this.cbx2.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx1
            // 
            this.cbx1.AutoSize = true;
            this.cbx1.BackColor = System.Drawing.Color.White;
            this.cbx1.ForeColor = System.Drawing.Color.Black;
            this.cbx1.Location = new System.Drawing.Point(12, 12);
            this.cbx1.Name = "cbx1";
            this.cbx1.Size = new System.Drawing.Size(62, 17);
            this.cbx1.TabIndex = 36;
            this.cbx1.Text = "Sunday";
            this.cbx1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbx1.UseVisualStyleBackColor = false;
            this.cbx1.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(50, 234);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 35;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.White;
            this.btnOk.ForeColor = System.Drawing.Color.Black;
            this.btnOk.Location = new System.Drawing.Point(131, 234);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 34;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // WeekDaysSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(211, 262);
            this.Controls.Add(this.cbx7);
            this.Controls.Add(this.cbx6);
            this.Controls.Add(this.cbx5);
            this.Controls.Add(this.cbx4);
            this.Controls.Add(this.cbx3);
            this.Controls.Add(this.cbx2);
            this.Controls.Add(this.cbx1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WeekDaysSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WeekDays Selection";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
