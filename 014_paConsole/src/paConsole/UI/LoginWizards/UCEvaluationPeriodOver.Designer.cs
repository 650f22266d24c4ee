using System;
using System.Threading;

namespace paConsole.UI.LoginWizards
{
    public class ucEvaluationPeriodOver : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Wizards.SpacedLabel labelX1;
        private DevComponents.DotNetBar.LabelX lblExistAccount;
        private DevComponents.DotNetBar.ButtonX btnRegisterNow;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucEvaluationPeriodOver));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.lblExistAccount = new DevComponents.DotNetBar.LabelX();
            this.btnRegisterNow = new DevComponents.DotNetBar.ButtonX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.ZalriVio_logo___178_36;
            this.pictureBox1.Location = new System.Drawing.Point(70, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(256, 45);
            this.pictureBox1.TabIndex = 33;
            this.pictureBox1.TabStop = false;
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.Location = new System.Drawing.Point(70, 79);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(519, 194);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 34;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            // 
            // lblExistAccount
            // 
            // 
            // 
            // 
            this.lblExistAccount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblExistAccount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblExistAccount.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblExistAccount.ForeColor = System.Drawing.Color.Black;
            this.lblExistAccount.Location = new System.Drawing.Point(46, 395);
            this.lblExistAccount.Margin = new System.Windows.Forms.Padding(2);
            this.lblExistAccount.Name = "lblExistAccount";
            this.lblExistAccount.PaddingLeft = 20;
            this.lblExistAccount.Size = new System.Drawing.Size(248, 26);
            this.lblExistAccount.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.lblExistAccount.TabIndex = 42;
            this.lblExistAccount.Text = " I already have a ZalriVio Account";
            this.lblExistAccount.Click += new System.EventHandler(this.lblExistAccount_Click);
            // 
            // btnRegisterNow
            // 
            this.btnRegisterNow.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRegisterNow.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.btnRegisterNow.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnRegisterNow.Image = global::paConsole.UI.Properties.Resources.Register_now_button;
            this.btnRegisterNow.Location = new System.Drawing.Point(362, 363);
            this.btnRegisterNow.Name = "btnRegisterNow";
            this.btnRegisterNow.PressedImage = global::paConsole.UI.Properties.Resources.register_now_pressed;
            this.btnRegisterNow.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnRegisterNow.Size = new System.Drawing.Size(219, 51);
            this.btnRegisterNow.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRegisterNow.TabIndex = 43;
            this.btnRegisterNow.Click += new System.EventHandler(this.btnRegisterNow_Click);
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Exit_pressed;
            this.btnExit.Location = new System.Drawing.Point(567, 0);
            this.btnExit.Name = "btnExit";
            this.btnExit.PressedImage = global::paConsole.UI.Properties.Resources.Exit_not_pressed;
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 52;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // ucEvaluationPeriodOver
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnRegisterNow);
            this.Controls.Add(this.lblExistAccount);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.pictureBox1);
            this.DoubleBuffered = true;
            this.Name = "ucEvaluationPeriodOver";
            this.Size = new System.Drawing.Size(600, 428);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private EventHandler registerOnlineClick;
        public ucEvaluationPeriodOver()
        {
            InitializeComponent();
        }

        public event EventHandler RegisterOnlineClick
        {
            add
            {
                EventHandler handler = this.registerOnlineClick;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.registerOnlineClick, handler3, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler handler = this.registerOnlineClick;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.registerOnlineClick, handler3, comparand);
                }
                while (handler != comparand);
            }
        }

        private EventHandler existAccountClick;
        public event EventHandler ExistAccountClick
        {
            add
            {
                EventHandler handler = this.existAccountClick;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.existAccountClick, handler3, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler handler = this.existAccountClick;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.existAccountClick, handler3, comparand);
                }
                while (handler != comparand);
            }
        }

        private EventHandler exitClicked;
        private DevComponents.DotNetBar.ButtonX btnExit;
        public event EventHandler ExitClicked
        {
            add
            {
                EventHandler handler = this.exitClicked;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.exitClicked, handler3, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler handler = this.exitClicked;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.exitClicked, handler3, comparand);
                }
                while (handler != comparand);
            }
        }
        private void btnRegisterNow_Click(object sender, EventArgs e)
        {
            EventHandler handler = this.registerOnlineClick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void lblExistAccount_Click(object sender, EventArgs e)
        {
            EventHandler handler = this.existAccountClick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnExitClicked()
        {
            EventHandler handler = this.exitClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.OnExitClicked();
        }
    }
}
