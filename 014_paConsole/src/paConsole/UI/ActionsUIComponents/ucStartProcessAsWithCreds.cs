/*
 * A WinForms control that gathers a command line and optional run-as credentials and moves them
 * between its fields and an action's property bag. InitFormPropertyBag fills the fields from saved
 * properties, ValidateProperties checks the input and captures the chosen credentials, and
 * SetProperties writes everything back. SetProperties reads the credsUser field, which only
 * ValidateProperties assigns, so validation must run first whenever run-as is checked. The
 * checkbox turns the credentials picker on and off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.Controls.Credentials;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public class ucStartProcessAsWithCreds : UserControl, IActionUIComponent
    {
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox pictureBox1;
        private LabelX labelX1;
        private LabelX labelX2;
        private TextBoxX txtCmd;
        private CheckBoxX ckbRunAs;
        private ucSelectCreds ucSelectCreds1;
        private CredsUser credsUser;

        public ucStartProcessAsWithCreds()
        {
            InitializeComponent();
            this.ucSelectCreds1.Init(true);
            // Starts with run-as off and the picker disabled so both agree until saved properties
            // or the user change them.
            this.ckbRunAs.Checked = false;
            this.ucSelectCreds1.Enabled = false;
        }

        private void TableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        Image myImage = null;

        public Image Image
        {
            set { myImage = value; }
            get { return myImage; }
        } 

        public void SetProperties(ActionConfig oActionConfig)
        {
            SetProperty(oActionConfig, "cmd", this.txtCmd.Text);
            SetProperty(oActionConfig, "runAs", this.ckbRunAs.Checked);
            // Credential keys are written only when run-as is checked, using credsUser as captured
            // by the last ValidateProperties call; otherwise just cmd and runAs are set.
            if (this.ckbRunAs.Checked)
            {
                SetProperty(oActionConfig, "userName", credsUser.sUserName);
                SetProperty(oActionConfig, "userDomain", credsUser.sDomain);
                SetProperty(oActionConfig, "password", credsUser.sPassword);
            }
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            if (string.IsNullOrEmpty(this.txtCmd.Text))
                throw new Exception("Please enter a valid command line.");

            if (this.ckbRunAs.Checked)
            {
                // Kept in a field so that SetProperties can write these credentials after
                // validation succeeds.
                credsUser = ucSelectCreds1.GetCredsUser();
                if ((object)credsUser == null)
                    throw new Exception("Please enter a valid credetials.");
                if (!ucSelectCreds1.ValidateCredetials())
                    throw new Exception("Please enter a valid credetials.");
            }
            return true;
        }

        private void SetProperty(ActionConfig oActionConfig, string sName, object sValue)
        {
            oActionConfig.SetProperty(sName, sValue);
        }

        private void ckbRunAs_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking disables the picker and clears its error display, so stale credential
            // errors do not stay visible.
            ucSelectCreds1.Enabled = ckbRunAs.Checked;
            if (!ckbRunAs.Checked)
            {
                ucSelectCreds1.CleanErrors();
            }
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty oCmd;
            if (args.PropertyBag.TryGetValue("cmd", out oCmd))
            {
                this.txtCmd.Text = oCmd.GetValue() as string;
            }

            ActionProperty oRunAs;
            if (args.PropertyBag.TryGetValue("runas", out oRunAs))
            {
                // One boolean drives both the checkbox and the picker's Enabled state; setting
                // Checked also raises CheckedChanged.
                ucSelectCreds1.Enabled = this.ckbRunAs.Checked = oRunAs.GetValueAs<bool>();
            }

            if (ckbRunAs.Checked)
            {
                // Keys that are absent stay empty strings, while a stored value that is not a
                // string becomes null through the as cast.
                string sUserName = string.Empty;
                string sUserDom = string.Empty;
                string sPwd = string.Empty;

                ActionProperty oUserName;
                if (args.PropertyBag.TryGetValue("username", out oUserName))
                {
                    sUserName = oUserName.GetValue() as string;
                }

                ActionProperty oUserDomain;
                if (args.PropertyBag.TryGetValue("userdomain", out oUserDomain))
                {
                    sUserDom = oUserDomain.GetValue() as string;
                }

                ActionProperty oPassword;
                if (args.PropertyBag.TryGetValue("password", out oPassword))
                {
                    sPwd = oPassword.GetValue() as string;
                }

                // Saved credentials are loaded into the picker only when run-as ended up checked,
                // so a bag without runas leaves the picker empty.
                ucSelectCreds1.InitFromDisk(true, new InitializationCredsObject(sUserName, sUserDom, sPwd));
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

        /// <summary>
        /// The grid has six columns and five rows; the picture and labels start in column 2, and
        /// the credentials picker starts in column 3, so it sits indented under the checkbox.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.labelX1 = new LabelX();
            this.labelX2 = new LabelX();
            this.txtCmd = new TextBoxX();
            this.ckbRunAs = new CheckBoxX();
            this.ucSelectCreds1 = new ucSelectCreds();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 29F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 72F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelX1, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelX2, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtCmd, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.ckbRunAs, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.ucSelectCreds1, 3, 4);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new Size(425, 300);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.Paint += new PaintEventHandler(this.TableLayoutPanel1_Paint);
            // 
            // pictureBox1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.pictureBox1, 2);
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Image = Properties.Resources.Run;
            this.pictureBox1.Location = new Point(7, 20);
            this.pictureBox1.Margin = new Padding(0, 5, 3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(34, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.labelX1, 2);
            this.labelX1.Dock = DockStyle.Fill;
            this.labelX1.Location = new Point(47, 18);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(375, 34);
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "Type the command line you want to execute.";
            this.labelX1.WordWrap = true;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.labelX2, 2);
            this.labelX2.Dock = DockStyle.Top;
            this.labelX2.Location = new Point(10, 58);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(31, 22);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Start:";
            // 
            // txtCmd
            // 
            this.txtCmd.Border.Class = "TextBoxBorder";
            this.txtCmd.Border.CornerType = eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.txtCmd, 2);
            this.txtCmd.Dock = DockStyle.Fill;
            this.txtCmd.Location = new Point(47, 58);
            this.txtCmd.Name = "txtCmd";
            this.txtCmd.Size = new Size(375, 20);
            this.txtCmd.TabIndex = 0;
            // 
            // ckbRunAs
            // 
            this.ckbRunAs.BackgroundStyle.Class = "";
            this.ckbRunAs.BackgroundStyle.CornerType = eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.ckbRunAs, 4);
            this.ckbRunAs.Dock = DockStyle.Fill;
            this.ckbRunAs.Location = new Point(10, 86);
            this.ckbRunAs.Name = "ckbRunAs";
            this.ckbRunAs.Size = new Size(412, 22);
            this.ckbRunAs.TabIndex = 1;
            this.ckbRunAs.Text = "Run as the following user:";
            this.ckbRunAs.CheckedChanged += new EventHandler(this.ckbRunAs_CheckedChanged);
            // 
            // ucSelectCreds1
            // 
            this.ucSelectCreds1.AllowAddNew = false;
            this.ucSelectCreds1.AllowCurrentUser = false;
            this.tableLayoutPanel1.SetColumnSpan(this.ucSelectCreds1, 3);
            this.ucSelectCreds1.Dock = DockStyle.Fill;
            this.ucSelectCreds1.Location = new Point(18, 114);
            this.ucSelectCreds1.Name = "ucSelectCreds1";
            this.ucSelectCreds1.Size = new Size(404, 183);
            this.ucSelectCreds1.TabIndex = 3;
            // 
            // ucStartProcessAsWithCreds
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucStartProcessAsWithCreds";
            this.Size = new Size(425, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
