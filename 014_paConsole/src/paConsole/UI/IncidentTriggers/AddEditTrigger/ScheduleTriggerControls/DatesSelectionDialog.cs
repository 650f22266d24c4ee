/*
 * A modal Windows Forms dialog lets the user pick days of the month (1 to 31 plus a "Last" box)
 * and returns them as a bit-flag set. Init checks the boxes that match the incoming flags and then
 * stores those flags in _date. While the dialog is open, each checkbox toggle runs
 * cbx_CheckedChanged, which turns the box's number into a flag and sets or clears that bit in
 * _date. After OK, the caller reads the accumulated set through Dates as a uint.
 */
using System;
using System.Windows.Forms;
using ZalriVio.Common.Enums;


namespace paConsole.UI.IncidentTriggers.AddEditTrigger.ScheduleTriggerControls
{
	public class DatesSelectionDialog : DevComponents.DotNetBar.Metro.MetroForm
	{
        /// <summary>
        /// Selected days as a flag set, kept in step with the checkboxes by cbx_CheckedChanged;
        /// starts empty until Init assigns it.
        /// </summary>
        private eDateInternalFlags _date = eDateInternalFlags.None;

		#region Constructors
		public DatesSelectionDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Exposes the raw bits of _date as an unsigned integer, so a caller gets every bit set in
		/// _date, including bits that have no checkbox.
		/// </summary>
		public uint Dates
		{
			get { return (uint)_date; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Call before showing the dialog so the boxes and _date start from an existing selection.
		/// </summary>
		public void Init(eDateInternalFlags date)
		{
            // Each flag is tested on its own, so any combination works: date = One | Last checks
            // cbx1 and cbx32 and leaves the other boxes alone. Bits absent from date do not
            // uncheck a box that is already checked.
            if((date & eDateInternalFlags.One) != 0)
            {
                this.cbx1.Checked = true;
			}
			if ((date & eDateInternalFlags.Two) != 0)
			{
				this.cbx2.Checked = true;
			}
			if ((date & eDateInternalFlags.Three) != 0)
			{
				this.cbx3.Checked = true;
			}
			if ((date & eDateInternalFlags.Four) != 0)
			{
				this.cbx4.Checked = true;
			}
			if ((date & eDateInternalFlags.Five) != 0)
			{
				this.cbx5.Checked = true;
			}
			if ((date & eDateInternalFlags.Six) != 0)
			{
				this.cbx6.Checked = true;
			}
			if ((date & eDateInternalFlags.Seven) != 0)
			{
				this.cbx7.Checked = true;
			}
			if ((date & eDateInternalFlags.Eight) != 0)
			{
				this.cbx8.Checked = true;
			}
			if ((date & eDateInternalFlags.Nine) != 0)
			{
				this.cbx9.Checked = true;
			}
			if ((date & eDateInternalFlags.Ten) != 0)
			{
				this.cbx10.Checked = true;
			}
			if ((date & eDateInternalFlags.Eleven) != 0)
			{
				this.cbx11.Checked = true;
			}
			if ((date & eDateInternalFlags.Twelve) != 0)
			{
				this.cbx12.Checked = true;
			}
			if ((date & eDateInternalFlags.Thirteen) != 0)
			{
				this.cbx13.Checked = true;
			}
			if ((date & eDateInternalFlags.Fourteen) != 0)
			{
				this.cbx14.Checked = true;
			}
			if ((date & eDateInternalFlags.Fifteen) != 0)
			{
				this.cbx15.Checked = true;
			}
			if ((date & eDateInternalFlags.Sixteen) != 0)
			{
				this.cbx16.Checked = true;
			}
			if ((date & eDateInternalFlags.Seventeen) != 0)
			{
				this.cbx17.Checked = true;
			}
			if ((date & eDateInternalFlags.Eighteen) != 0)
			{
				this.cbx18.Checked = true;
			}
			if ((date & eDateInternalFlags.Nineteen) != 0)
			{
				this.cbx19.Checked = true;
			}
			if ((date & eDateInternalFlags.Twenty) != 0)
			{
				this.cbx20.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyOne) != 0)
			{
				this.cbx21.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyTwo) != 0)
			{
				this.cbx22.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyThree) != 0)
			{
				this.cbx23.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyFour) != 0)
			{
				this.cbx24.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyFive) != 0)
			{
				this.cbx25.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentySix) != 0)
			{
				this.cbx26.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentySeven) != 0)
			{
				this.cbx27.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyEight) != 0)
			{
				this.cbx28.Checked = true;
			}
			if ((date & eDateInternalFlags.TwentyNine) != 0)
			{
				this.cbx29.Checked = true;
			}
			if ((date & eDateInternalFlags.Thirty) != 0)
			{
				this.cbx30.Checked = true;
			}
			if ((date & eDateInternalFlags.ThirtyOne) != 0)
			{
				this.cbx31.Checked = true;
			}
			if ((date & eDateInternalFlags.Last) != 0)
			{
				this.cbx32.Checked = true;
			}


            // Checking boxes above already fired cbx_CheckedChanged and ORed their bits into
            // _date. This assignment replaces whatever the handler built up with exactly the value
            // passed in.
            _date = date;
		}
		#endregion

		#region Handles Events
		/// <summary>
		/// Setting DialogResult to OK before closing lets the code that showed the dialog tell
		/// acceptance apart from Cancel before it reads Dates.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Leaves _date as the user edited it, so on Cancel the caller has to ignore Dates itself.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Shared by all 32 checkboxes. The box is identified by the number after "cbx" in its
		/// Name, not by its Text, so renaming a box changes which day it toggles.
		/// </summary>
		private void cbx_CheckedChanged(object sender, EventArgs e)
		{
            CheckBox cb = sender as CheckBox;
			// Ignores senders that are not CheckBoxes, which keeps the handler from failing if it
			// is wired to another control.
			if (cb == null)
				return;

			// Strips "cbx" from the name and converts the rest to an integer cast to
			// eDateInternalEnum: "cbx17" becomes 17. A name with no digits after "cbx" makes
			// Convert.ToInt32 throw.
			CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum day = (CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum)Convert.ToInt32(cb.Name.Replace("cbx", string.Empty));
			eDateInternalFlags d = eDateInternalEnumToEDateInternalFlags(day);
			// Checking ORs the day's bit in and unchecking ANDs it out. For example, with days 1
			// and 3 set, unchecking cbx3 leaves only One. A mapped value of None changes nothing
			// either way.
			if (cb.Checked)
                this._date |= d;
			else
                this._date &= ~d;
        }
        /// <summary>
        /// Translates each eDateInternalEnum member to the eDateInternalFlags member of the same
        /// name (including the lowercase one to One) so the handler can combine days with bitwise
        /// operators.
        /// </summary>
        private eDateInternalFlags eDateInternalEnumToEDateInternalFlags(CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum dateInternal)
        {
            switch (dateInternal)
            {
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.None:
                    return eDateInternalFlags.None;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.one:
                    return eDateInternalFlags.One;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Two:
                    return eDateInternalFlags.Two;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Three:
                    return eDateInternalFlags.Three;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Four:
                    return eDateInternalFlags.Four;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Five:
                    return eDateInternalFlags.Five;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Six:
                    return eDateInternalFlags.Six;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Seven:
                    return eDateInternalFlags.Seven;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Eight:
                    return eDateInternalFlags.Eight;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Nine:
                    return eDateInternalFlags.Nine;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Ten:
                    return eDateInternalFlags.Ten;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Eleven:
                    return eDateInternalFlags.Eleven;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Twelve:
                    return eDateInternalFlags.Twelve;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Thirteen:
                    return eDateInternalFlags.Thirteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Fourteen:
                    return eDateInternalFlags.Fourteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Fifteen:
                    return eDateInternalFlags.Fifteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Sixteen:
                    return eDateInternalFlags.Sixteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Seventeen:
                    return eDateInternalFlags.Seventeen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Eighteen:
                    return eDateInternalFlags.Eighteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Nineteen:
                    return eDateInternalFlags.Nineteen;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Twenty:
                    return eDateInternalFlags.Twenty;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyOne:
                    return eDateInternalFlags.TwentyOne;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyTwo:
                    return eDateInternalFlags.TwentyTwo;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyThree:
                    return eDateInternalFlags.TwentyThree;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyFour:
                    return eDateInternalFlags.TwentyFour;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyFive:
                    return eDateInternalFlags.TwentyFive;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentySix:
                    return eDateInternalFlags.TwentySix;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentySeven:
                    return eDateInternalFlags.TwentySeven;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyEight:
                    return eDateInternalFlags.TwentyEight;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.TwentyNine:
                    return eDateInternalFlags.TwentyNine;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Thirty:
                    return eDateInternalFlags.Thirty;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.ThirtyOne:
                    return eDateInternalFlags.ThirtyOne;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.Last:
                    return eDateInternalFlags.Last;
                case CalnoRix.ZalriVio.Client.ScheduleTriggerSettings.eDateInternalEnum.All:
                    return eDateInternalFlags.All;
                // Any value not listed maps to None, so an unknown day number leaves _date
                // unchanged instead of setting a stray bit.
                default:
                    return eDateInternalFlags.None;
            }
        }
        
        
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the designer's component container along with the form; components is only
        /// touched on an explicit dispose and when it was created.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        #endregion



        #region Windows Form Designer generated code


        /// <summary>
        /// Container for non-control components the designer may add; disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// OK accepts the selection; Cancel also carries DialogResult.Cancel in the designer
        /// settings.
        /// </summary>
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// One box per day, with cbx32 labelled "Last". The number in each field's name must match
        /// its Name string, because the handler reads the day from the Name.
        /// </summary>
        private System.Windows.Forms.CheckBox cbx1;
        private System.Windows.Forms.CheckBox cbx2;
        private System.Windows.Forms.CheckBox cbx3;
        private System.Windows.Forms.CheckBox cbx4;
        private System.Windows.Forms.CheckBox cbx5;
        private System.Windows.Forms.CheckBox cbx6;
        private System.Windows.Forms.CheckBox cbx7;
        private System.Windows.Forms.CheckBox cbx8;
        private System.Windows.Forms.CheckBox cbx9;
        private System.Windows.Forms.CheckBox cbx10;
        private System.Windows.Forms.CheckBox cbx11;
        private System.Windows.Forms.CheckBox cbx13;
        private System.Windows.Forms.CheckBox cbx12;
        private System.Windows.Forms.CheckBox cbx14;
        private System.Windows.Forms.CheckBox cbx28;
        private System.Windows.Forms.CheckBox cbx26;
        private System.Windows.Forms.CheckBox cbx27;
        private System.Windows.Forms.CheckBox cbx25;
        private System.Windows.Forms.CheckBox cbx24;
        private System.Windows.Forms.CheckBox cbx23;
        private System.Windows.Forms.CheckBox cbx22;
        private System.Windows.Forms.CheckBox cbx21;
        private System.Windows.Forms.CheckBox cbx20;
        private System.Windows.Forms.CheckBox cbx19;
        private System.Windows.Forms.CheckBox cbx18;
        private System.Windows.Forms.CheckBox cbx17;
        private System.Windows.Forms.CheckBox cbx16;
        private System.Windows.Forms.CheckBox cbx15;
        private System.Windows.Forms.CheckBox cbx32;
        private System.Windows.Forms.CheckBox cbx31;
        private System.Windows.Forms.CheckBox cbx30;
        private System.Windows.Forms.CheckBox cbx29;



        /// <summary>
        /// Builds the buttons and checkboxes in rows of seven (y = 18, 55, 92, 129, 166) and hooks
        /// every checkbox to cbx_CheckedChanged. It makes OK the accept button and Cancel the
        /// cancel button so Enter and Esc work. Each box's Name is set here and is what the handler
        /// parses.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatesSelectionDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbx1 = new System.Windows.Forms.CheckBox();
            this.cbx2 = new System.Windows.Forms.CheckBox();
            this.cbx3 = new System.Windows.Forms.CheckBox();
            this.cbx4 = new System.Windows.Forms.CheckBox();
            this.cbx5 = new System.Windows.Forms.CheckBox();
            this.cbx6 = new System.Windows.Forms.CheckBox();
            this.cbx7 = new System.Windows.Forms.CheckBox();
            this.cbx8 = new System.Windows.Forms.CheckBox();
            this.cbx9 = new System.Windows.Forms.CheckBox();
            this.cbx10 = new System.Windows.Forms.CheckBox();
            this.cbx11 = new System.Windows.Forms.CheckBox();
            this.cbx13 = new System.Windows.Forms.CheckBox();
            this.cbx12 = new System.Windows.Forms.CheckBox();
            this.cbx14 = new System.Windows.Forms.CheckBox();
            this.cbx28 = new System.Windows.Forms.CheckBox();
            this.cbx26 = new System.Windows.Forms.CheckBox();
            this.cbx27 = new System.Windows.Forms.CheckBox();
            this.cbx25 = new System.Windows.Forms.CheckBox();
            this.cbx24 = new System.Windows.Forms.CheckBox();
            this.cbx23 = new System.Windows.Forms.CheckBox();
            this.cbx22 = new System.Windows.Forms.CheckBox();
            this.cbx21 = new System.Windows.Forms.CheckBox();
            this.cbx20 = new System.Windows.Forms.CheckBox();
            this.cbx19 = new System.Windows.Forms.CheckBox();
            this.cbx18 = new System.Windows.Forms.CheckBox();
            this.cbx17 = new System.Windows.Forms.CheckBox();
            this.cbx16 = new System.Windows.Forms.CheckBox();
            this.cbx15 = new System.Windows.Forms.CheckBox();
            this.cbx32 = new System.Windows.Forms.CheckBox();
            this.cbx31 = new System.Windows.Forms.CheckBox();
            this.cbx30 = new System.Windows.Forms.CheckBox();
            this.cbx29 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.White;
            this.btnOk.ForeColor = System.Drawing.Color.Black;
            this.btnOk.Location = new System.Drawing.Point(140, 238);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(59, 238);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cbx1
            // 
            this.cbx1.AutoSize = true;
            this.cbx1.BackColor = System.Drawing.Color.White;
            this.cbx1.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx1.ForeColor = System.Drawing.Color.Black;
            this.cbx1.Location = new System.Drawing.Point(28, 18);
            this.cbx1.Name = "cbx1";
            this.cbx1.Size = new System.Drawing.Size(17, 31);
            this.cbx1.TabIndex = 2;
            this.cbx1.Text = "1";
            this.cbx1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx1.UseVisualStyleBackColor = false;
            this.cbx1.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx2
            // 
            this.cbx2.AutoSize = true;
            this.cbx2.BackColor = System.Drawing.Color.White;
            this.cbx2.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx2.ForeColor = System.Drawing.Color.Black;
            this.cbx2.Location = new System.Drawing.Point(53, 18);
            this.cbx2.Name = "cbx2";
            this.cbx2.Size = new System.Drawing.Size(17, 31);
            this.cbx2.TabIndex = 3;
            this.cbx2.Text = "2";
            this.cbx2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx2.UseVisualStyleBackColor = false;
            this.cbx2.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx3
            // 
            this.cbx3.AutoSize = true;
            this.cbx3.BackColor = System.Drawing.Color.White;
            this.cbx3.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx3.ForeColor = System.Drawing.Color.Black;
            this.cbx3.Location = new System.Drawing.Point(78, 18);
            this.cbx3.Name = "cbx3";
            this.cbx3.Size = new System.Drawing.Size(17, 31);
            this.cbx3.TabIndex = 4;
            this.cbx3.Text = "3";
            this.cbx3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx3.UseVisualStyleBackColor = false;
            this.cbx3.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx4
            // 
            this.cbx4.AutoSize = true;
            this.cbx4.BackColor = System.Drawing.Color.White;
            this.cbx4.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx4.ForeColor = System.Drawing.Color.Black;
            this.cbx4.Location = new System.Drawing.Point(103, 18);
            this.cbx4.Name = "cbx4";
            this.cbx4.Size = new System.Drawing.Size(17, 31);
            this.cbx4.TabIndex = 5;
            this.cbx4.Text = "4";
            this.cbx4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx4.UseVisualStyleBackColor = false;
            this.cbx4.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx5
            // 
            this.cbx5.AutoSize = true;
            this.cbx5.BackColor = System.Drawing.Color.White;
            this.cbx5.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx5.ForeColor = System.Drawing.Color.Black;
            this.cbx5.Location = new System.Drawing.Point(128, 18);
            this.cbx5.Name = "cbx5";
            this.cbx5.Size = new System.Drawing.Size(17, 31);
            this.cbx5.TabIndex = 6;
            this.cbx5.Text = "5";
            this.cbx5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx5.UseVisualStyleBackColor = false;
            this.cbx5.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx6
            // 
            this.cbx6.AutoSize = true;
            this.cbx6.BackColor = System.Drawing.Color.White;
            this.cbx6.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx6.ForeColor = System.Drawing.Color.Black;
            this.cbx6.Location = new System.Drawing.Point(153, 18);
            this.cbx6.Name = "cbx6";
            this.cbx6.Size = new System.Drawing.Size(17, 31);
            this.cbx6.TabIndex = 7;
            this.cbx6.Text = "6";
            this.cbx6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx6.UseVisualStyleBackColor = false;
            this.cbx6.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx7
            // 
            this.cbx7.AutoSize = true;
            this.cbx7.BackColor = System.Drawing.Color.White;
            this.cbx7.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx7.ForeColor = System.Drawing.Color.Black;
            this.cbx7.Location = new System.Drawing.Point(178, 18);
            this.cbx7.Name = "cbx7";
            this.cbx7.Size = new System.Drawing.Size(17, 31);
            this.cbx7.TabIndex = 8;
            this.cbx7.Text = "7";
            this.cbx7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx7.UseVisualStyleBackColor = false;
            this.cbx7.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx8
            // 
            this.cbx8.AutoSize = true;
            this.cbx8.BackColor = System.Drawing.Color.White;
            this.cbx8.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx8.ForeColor = System.Drawing.Color.Black;
            this.cbx8.Location = new System.Drawing.Point(28, 55);
            this.cbx8.Name = "cbx8";
            this.cbx8.Size = new System.Drawing.Size(17, 31);
            this.cbx8.TabIndex = 9;
            this.cbx8.Text = "8";
            this.cbx8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx8.UseVisualStyleBackColor = false;
            this.cbx8.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx9
            // 
            this.cbx9.AutoSize = true;
            this.cbx9.BackColor = System.Drawing.Color.White;
            this.cbx9.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx9.ForeColor = System.Drawing.Color.Black;
            this.cbx9.Location = new System.Drawing.Point(53, 55);
            this.cbx9.Name = "cbx9";
            this.cbx9.Size = new System.Drawing.Size(17, 31);
            this.cbx9.TabIndex = 10;
            this.cbx9.Text = "9";
            this.cbx9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx9.UseVisualStyleBackColor = false;
            this.cbx9.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx10
            // 
            this.cbx10.AutoSize = true;
            this.cbx10.BackColor = System.Drawing.Color.White;
            this.cbx10.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx10.ForeColor = System.Drawing.Color.Black;
            this.cbx10.Location = new System.Drawing.Point(75, 55);
            this.cbx10.Name = "cbx10";
            this.cbx10.Size = new System.Drawing.Size(23, 31);
            this.cbx10.TabIndex = 11;
            this.cbx10.Text = "10";
            this.cbx10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx10.UseVisualStyleBackColor = false;
            this.cbx10.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx11
            // 
            this.cbx11.AutoSize = true;
            this.cbx11.BackColor = System.Drawing.Color.White;
            this.cbx11.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx11.ForeColor = System.Drawing.Color.Black;
            this.cbx11.Location = new System.Drawing.Point(100, 55);
            this.cbx11.Name = "cbx11";
            this.cbx11.Size = new System.Drawing.Size(23, 31);
            this.cbx11.TabIndex = 12;
            this.cbx11.Text = "11";
            this.cbx11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx11.UseVisualStyleBackColor = false;
            this.cbx11.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx13
            // 
            this.cbx13.AutoSize = true;
            this.cbx13.BackColor = System.Drawing.Color.White;
            this.cbx13.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx13.ForeColor = System.Drawing.Color.Black;
            this.cbx13.Location = new System.Drawing.Point(150, 55);
            this.cbx13.Name = "cbx13";
            this.cbx13.Size = new System.Drawing.Size(23, 31);
            this.cbx13.TabIndex = 13;
            this.cbx13.Text = "13";
            this.cbx13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx13.UseVisualStyleBackColor = false;
            this.cbx13.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx12
            // 
            this.cbx12.AutoSize = true;
            this.cbx12.BackColor = System.Drawing.Color.White;
            this.cbx12.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx12.ForeColor = System.Drawing.Color.Black;
            this.cbx12.Location = new System.Drawing.Point(125, 55);
            this.cbx12.Name = "cbx12";
            this.cbx12.Size = new System.Drawing.Size(23, 31);
            this.cbx12.TabIndex = 14;
            this.cbx12.Text = "12";
            this.cbx12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx12.UseVisualStyleBackColor = false;
            this.cbx12.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx14
            // 
            this.cbx14.AutoSize = true;
            this.cbx14.BackColor = System.Drawing.Color.White;
            this.cbx14.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx14.ForeColor = System.Drawing.Color.Black;
            this.cbx14.Location = new System.Drawing.Point(175, 55);
            this.cbx14.Name = "cbx14";
            this.cbx14.Size = new System.Drawing.Size(23, 31);
            this.cbx14.TabIndex = 15;
            this.cbx14.Text = "14";
            this.cbx14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx14.UseVisualStyleBackColor = false;
            this.cbx14.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx28
            // 
            this.cbx28.AutoSize = true;
            this.cbx28.BackColor = System.Drawing.Color.White;
            this.cbx28.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx28.ForeColor = System.Drawing.Color.Black;
            this.cbx28.Location = new System.Drawing.Point(175, 129);
            this.cbx28.Name = "cbx28";
            this.cbx28.Size = new System.Drawing.Size(23, 31);
            this.cbx28.TabIndex = 29;
            this.cbx28.Text = "28";
            this.cbx28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx28.UseVisualStyleBackColor = false;
            this.cbx28.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx26
            // 
            this.cbx26.AutoSize = true;
            this.cbx26.BackColor = System.Drawing.Color.White;
            this.cbx26.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx26.ForeColor = System.Drawing.Color.Black;
            this.cbx26.Location = new System.Drawing.Point(125, 129);
            this.cbx26.Name = "cbx26";
            this.cbx26.Size = new System.Drawing.Size(23, 31);
            this.cbx26.TabIndex = 28;
            this.cbx26.Text = "26";
            this.cbx26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx26.UseVisualStyleBackColor = false;
            this.cbx26.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx27
            // 
            this.cbx27.AutoSize = true;
            this.cbx27.BackColor = System.Drawing.Color.White;
            this.cbx27.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx27.ForeColor = System.Drawing.Color.Black;
            this.cbx27.Location = new System.Drawing.Point(150, 129);
            this.cbx27.Name = "cbx27";
            this.cbx27.Size = new System.Drawing.Size(23, 31);
            this.cbx27.TabIndex = 27;
            this.cbx27.Text = "27";
            this.cbx27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx27.UseVisualStyleBackColor = false;
            this.cbx27.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx25
            // 
            this.cbx25.AutoSize = true;
            this.cbx25.BackColor = System.Drawing.Color.White;
            this.cbx25.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx25.ForeColor = System.Drawing.Color.Black;
            this.cbx25.Location = new System.Drawing.Point(100, 129);
            this.cbx25.Name = "cbx25";
            this.cbx25.Size = new System.Drawing.Size(23, 31);
            this.cbx25.TabIndex = 26;
            this.cbx25.Text = "25";
            this.cbx25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx25.UseVisualStyleBackColor = false;
            this.cbx25.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx24
            // 
            this.cbx24.AutoSize = true;
            this.cbx24.BackColor = System.Drawing.Color.White;
            this.cbx24.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx24.ForeColor = System.Drawing.Color.Black;
            this.cbx24.Location = new System.Drawing.Point(75, 129);
            this.cbx24.Name = "cbx24";
            this.cbx24.Size = new System.Drawing.Size(23, 31);
            this.cbx24.TabIndex = 25;
            this.cbx24.Text = "24";
            this.cbx24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx24.UseVisualStyleBackColor = false;
            this.cbx24.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx23
            // 
            this.cbx23.AutoSize = true;
            this.cbx23.BackColor = System.Drawing.Color.White;
            this.cbx23.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx23.ForeColor = System.Drawing.Color.Black;
            this.cbx23.Location = new System.Drawing.Point(50, 129);
            this.cbx23.Name = "cbx23";
            this.cbx23.Size = new System.Drawing.Size(23, 31);
            this.cbx23.TabIndex = 24;
            this.cbx23.Text = "23";
            this.cbx23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx23.UseVisualStyleBackColor = false;
            this.cbx23.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx22
            // 
            this.cbx22.AutoSize = true;
            this.cbx22.BackColor = System.Drawing.Color.White;
            this.cbx22.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx22.ForeColor = System.Drawing.Color.Black;
            this.cbx22.Location = new System.Drawing.Point(25, 129);
            this.cbx22.Name = "cbx22";
            this.cbx22.Size = new System.Drawing.Size(23, 31);
            this.cbx22.TabIndex = 23;
            this.cbx22.Text = "22";
            this.cbx22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx22.UseVisualStyleBackColor = false;
            this.cbx22.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx21
            // 
            this.cbx21.AutoSize = true;
            this.cbx21.BackColor = System.Drawing.Color.White;
            this.cbx21.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx21.ForeColor = System.Drawing.Color.Black;
            this.cbx21.Location = new System.Drawing.Point(175, 92);
            this.cbx21.Name = "cbx21";
            this.cbx21.Size = new System.Drawing.Size(23, 31);
            this.cbx21.TabIndex = 22;
            this.cbx21.Text = "21";
            this.cbx21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx21.UseVisualStyleBackColor = false;
            this.cbx21.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx20
            // 
            this.cbx20.AutoSize = true;
            this.cbx20.BackColor = System.Drawing.Color.White;
            this.cbx20.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx20.ForeColor = System.Drawing.Color.Black;
            this.cbx20.Location = new System.Drawing.Point(150, 92);
            this.cbx20.Name = "cbx20";
            this.cbx20.Size = new System.Drawing.Size(23, 31);
            this.cbx20.TabIndex = 21;
            this.cbx20.Text = "20";
            this.cbx20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx20.UseVisualStyleBackColor = false;
            this.cbx20.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx19
            // 
            this.cbx19.AutoSize = true;
            this.cbx19.BackColor = System.Drawing.Color.White;
            this.cbx19.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx19.ForeColor = System.Drawing.Color.Black;
            this.cbx19.Location = new System.Drawing.Point(125, 92);
            this.cbx19.Name = "cbx19";
            this.cbx19.Size = new System.Drawing.Size(23, 31);
            this.cbx19.TabIndex = 20;
            this.cbx19.Text = "19";
            this.cbx19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx19.UseVisualStyleBackColor = false;
            this.cbx19.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx18
            // 
            this.cbx18.AutoSize = true;
            this.cbx18.BackColor = System.Drawing.Color.White;
            this.cbx18.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx18.ForeColor = System.Drawing.Color.Black;
            this.cbx18.Location = new System.Drawing.Point(100, 92);
            this.cbx18.Name = "cbx18";
            this.cbx18.Size = new System.Drawing.Size(23, 31);
            this.cbx18.TabIndex = 19;
            this.cbx18.Text = "18";
            this.cbx18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx18.UseVisualStyleBackColor = false;
            this.cbx18.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx17
            // 
            this.cbx17.AutoSize = true;
            this.cbx17.BackColor = System.Drawing.Color.White;
            this.cbx17.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx17.ForeColor = System.Drawing.Color.Black;
            this.cbx17.Location = new System.Drawing.Point(75, 92);
            this.cbx17.Name = "cbx17";
            this.cbx17.Size = new System.Drawing.Size(23, 31);
            this.cbx17.TabIndex = 18;
            this.cbx17.Text = "17";
            this.cbx17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx17.UseVisualStyleBackColor = false;
            this.cbx17.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx16
            // 
            this.cbx16.AutoSize = true;
            this.cbx16.BackColor = System.Drawing.Color.White;
            this.cbx16.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx16.ForeColor = System.Drawing.Color.Black;
            this.cbx16.Location = new System.Drawing.Point(50, 92);
            this.cbx16.Name = "cbx16";
            this.cbx16.Size = new System.Drawing.Size(23, 31);
            this.cbx16.TabIndex = 17;
            this.cbx16.Text = "16";
            this.cbx16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx16.UseVisualStyleBackColor = false;
            this.cbx16.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx15
            // 
            this.cbx15.AutoSize = true;
            this.cbx15.BackColor = System.Drawing.Color.White;
            this.cbx15.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx15.ForeColor = System.Drawing.Color.Black;
            this.cbx15.Location = new System.Drawing.Point(25, 92);
            this.cbx15.Name = "cbx15";
            this.cbx15.Size = new System.Drawing.Size(23, 31);
            this.cbx15.TabIndex = 16;
            this.cbx15.Text = "15";
            this.cbx15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx15.UseVisualStyleBackColor = false;
            this.cbx15.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx32
            // 
            this.cbx32.AutoSize = true;
            this.cbx32.BackColor = System.Drawing.Color.White;
            this.cbx32.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx32.ForeColor = System.Drawing.Color.Black;
            this.cbx32.Location = new System.Drawing.Point(96, 166);
            this.cbx32.Name = "cbx32";
            this.cbx32.Size = new System.Drawing.Size(31, 31);
            this.cbx32.TabIndex = 33;
            this.cbx32.Text = "Last";
            this.cbx32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx32.UseVisualStyleBackColor = false;
            this.cbx32.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx31
            // 
            this.cbx31.AutoSize = true;
            this.cbx31.BackColor = System.Drawing.Color.White;
            this.cbx31.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx31.ForeColor = System.Drawing.Color.Black;
            this.cbx31.Location = new System.Drawing.Point(75, 166);
            this.cbx31.Name = "cbx31";
            this.cbx31.Size = new System.Drawing.Size(23, 31);
            this.cbx31.TabIndex = 32;
            this.cbx31.Text = "31";
            this.cbx31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx31.UseVisualStyleBackColor = false;
            this.cbx31.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx30
            // 
            this.cbx30.AutoSize = true;
            this.cbx30.BackColor = System.Drawing.Color.White;
            this.cbx30.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx30.ForeColor = System.Drawing.Color.Black;
            this.cbx30.Location = new System.Drawing.Point(50, 166);
            this.cbx30.Name = "cbx30";
            this.cbx30.Size = new System.Drawing.Size(23, 31);
            this.cbx30.TabIndex = 31;
            this.cbx30.Text = "30";
            this.cbx30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx30.UseVisualStyleBackColor = false;
            this.cbx30.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // cbx29
            // 
            this.cbx29.AutoSize = true;
            this.cbx29.BackColor = System.Drawing.Color.White;
            this.cbx29.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbx29.ForeColor = System.Drawing.Color.Black;
            this.cbx29.Location = new System.Drawing.Point(25, 166);
            this.cbx29.Name = "cbx29";
            this.cbx29.Size = new System.Drawing.Size(23, 31);
            this.cbx29.TabIndex = 30;
            this.cbx29.Text = "29";
            this.cbx29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbx29.UseVisualStyleBackColor = false;
            this.cbx29.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // 
            // DatesSelectionDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(223, 268);
            this.Controls.Add(this.cbx32);
            this.Controls.Add(this.cbx31);
            this.Controls.Add(this.cbx30);
            this.Controls.Add(this.cbx29);
            this.Controls.Add(this.cbx28);
            this.Controls.Add(this.cbx26);
            this.Controls.Add(this.cbx27);
            this.Controls.Add(this.cbx25);
            this.Controls.Add(this.cbx24);
            this.Controls.Add(this.cbx23);
            this.Controls.Add(this.cbx22);
            this.Controls.Add(this.cbx21);
            this.Controls.Add(this.cbx20);
            this.Controls.Add(this.cbx19);
            this.Controls.Add(this.cbx18);
            this.Controls.Add(this.cbx17);
            this.Controls.Add(this.cbx16);
            this.Controls.Add(this.cbx15);
            this.Controls.Add(this.cbx14);
            this.Controls.Add(this.cbx12);
            this.Controls.Add(this.cbx13);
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatesSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dates Selection";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
