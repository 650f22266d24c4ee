/*
 * Builds a bottom-docked DotNetBar status bar that shows a status label, a waiting animation, a
 * progress bar, a theme menu, an opacity slider and a logo button. The waiting picture and
 * progress bar are child controls docked at the left edge, so they are not bar items and would sit
 * under the label text. AdjustWaitingPic therefore sets the label's left padding from whichever of
 * the two are shown, and each show/hide setter and start/stop call re-runs it. StatusMessage and
 * the two-argument StopWaiting post their work to the hosting form's UI thread with BeginInvoke
 * once that form has a handle.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Scheduling;

namespace CalnoRix.Controls
{
    public class sxStatusBar : DevComponents.DotNetBar.Bar
    {
        #region Variables

        private LabelItem lblStatus;
        private ButtonItem btnCalnoRix;
        private SliderItem oSlider;
        public DevComponents.DotNetBar.Controls.ProgressBarX oProgressBar;
        private ButtonItem btnThemeChooser;
        private ButtonItem btnThemeBlack;
        private ButtonItem btnThemeBlue;
        private ButtonItem btnThemeSilver;
        private sxWaitingPic oWaitingPic;

        public delegate void dlgAboutButtonClicked();

        private delegate void StopWaitingCallback(string sMessage, bool bSuccess);

        private delegate void StatusMessageCallback(string sMessage);

        private delegate void ColorSchemeCallback(DevComponents.DotNetBar.Rendering.eOffice2007ColorScheme eSchem, Image img);

        private bool mbShowProgressbar = true;
        private bool mbShowWaittingPic = true;

        #endregion

        #region C'Tors

        public sxStatusBar()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public void HideStatusLabel()
        {
            lblStatus.Text = "";
        }

        #endregion

        #region Public Properties

        public bool bShowProgressBar
        {
            get { return mbShowProgressbar; }
            set
            {
                // The field is stored before AdjustWaitingPic runs because that method reads it
                // through the property getter, so the new padding depends on this order.
                mbShowProgressbar = value;
                oProgressBar.Visible = value;
                AdjustWaitingPic();
            }
        }

        public bool bShowOpacitySlider
        {
            get { return oSlider.Visible; }
            set { oSlider.Visible = value; }
        }

        public bool bShowThemChooser
        {
            get { return btnThemeChooser.Visible; }
            set { btnThemeChooser.Visible = value; }
        }

        public bool bShowCalnoRixButton
        {
            get { return btnCalnoRix.Visible; }
            set { btnCalnoRix.Visible = value; }
        }

        public bool bShowWaitingPic
        {
            get { return mbShowWaittingPic; }
            set
            {
                mbShowWaittingPic = value;
                oWaitingPic.Visible = value;
                AdjustWaitingPic();
            }
        }

        public string StatusMessage
        {
            get { return lblStatus.Text; }
            set
            {
                // With no form, or a form whose handle is not created yet, the text is set
                // directly. Otherwise it is posted and applied later, so reading StatusMessage
                // right after setting it can still return the old text.
                if (this.FindForm() != null)
                    if (this.FindForm().IsHandleCreated)
                    {
                        this.FindForm().BeginInvoke(new StatusMessageCallback(SetStatusMessage), new object[] 
                            {
                                value
                            });
                        return;
                    }

                lblStatus.Text = value;
            }
        }

        public void SetStatusMessage(string sMessage)
        {
            lblStatus.Text = sMessage;
        }

        #endregion

        private void AdjustWaitingPic()
        {
            // For example, with both shown: 8 + 32 (waiting picture) + 100 (progress bar) = 140,
            // which is the padding set in InitializeComponent. With both hidden the padding is
            // just 8.
            int nLeftPadding = 8;
            if (bShowWaitingPic)
                nLeftPadding += oWaitingPic.Width;

            if (bShowProgressBar)
                nLeftPadding += oProgressBar.Width;

            lblStatus.PaddingLeft = nLeftPadding;
        }

        #region Public Methods

        public void StartWaiting(string sMessage)
        {
            oWaitingPic.StartAnimation();
            AdjustWaitingPic();
            lblStatus.Text = sMessage;
        }

        public void StopWaiting(string sMessage)
        {
            StopWaiting();
            lblStatus.Text = sMessage;
        }

        public void StartWaiting()
        {
            oWaitingPic.StartAnimation();
            AdjustWaitingPic();
        }

        public void StopWaitingSync(string sMessage, bool bSuccess)
        {
            AdjustWaitingPic();
            oWaitingPic.StopAnimation(bSuccess);
            lblStatus.Text = sMessage;
        }

        public void StopWaiting()
        {
            AdjustWaitingPic();
            oWaitingPic.StopAnimation(true);
        }

        /// <summary>
        /// This call has no effect when there is no form or the form's handle is not created yet.
        /// In that case the animation keeps running and the message is not shown.
        /// </summary>
        public void StopWaiting(string sMessage, bool bSuccess)
        {
            if (this.FindForm() != null)
                if (this.FindForm().IsHandleCreated)
                    this.FindForm().BeginInvoke(new StopWaitingCallback(StopWaitingSync), new object[] 
                        {
                            sMessage, bSuccess
                        });
        }

        /// <summary>
        /// Exceptions thrown while stopping the animation are caught and discarded, so the
        /// animation may still be running when this returns.
        /// </summary>
        public void StopAnimationSync()
        {
            try
            {
                oWaitingPic.StopAnimation(true);
            }
            catch { }
        }

        #endregion

        #region Event Handlers

        private void btnCalnoRix_Click(object sender, EventArgs e)
        {
            // Starts an external process and passes AppResources.sURLCalnoRix as its command-line
            // argument.
            Process oProcess = new Process();
            oProcess.StartInfo.FileName = "iexplore";
            oProcess.StartInfo.Arguments = AppResources.sURLCalnoRix;
            oProcess.Start();
        }

        private void SetSchemEx(DevComponents.DotNetBar.Rendering.eOffice2007ColorScheme eSchem, Image img)
        {
            btnCalnoRix.Image = img;
        }

        private void btnThemeBlack_Click(object sender, EventArgs e)
        {
            
        }

        private void btnThemeBlue_Click(object sender, EventArgs e)
        {
         
        }

        private void btnThemeSilver_Click(object sender, EventArgs e)
        {
          
        }

        private void oSlider_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The slider minimum is 20, so the lowest opacity is 0.2 and the form never
                // becomes fully transparent. For example, a value of 50 gives 0.5. The catch also
                // covers FindForm returning null.
                this.FindForm().Opacity = (double)((double)oSlider.Value / 100.0);
            }
            catch { }
        }

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sxStatusBar));
            this.lblStatus = new DevComponents.DotNetBar.LabelItem();
            this.oProgressBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.btnThemeBlack = new DevComponents.DotNetBar.ButtonItem();
            this.btnThemeBlue = new DevComponents.DotNetBar.ButtonItem();
            this.btnThemeSilver = new DevComponents.DotNetBar.ButtonItem();
            this.btnThemeChooser = new DevComponents.DotNetBar.ButtonItem();
            this.oSlider = new DevComponents.DotNetBar.SliderItem();
            this.btnCalnoRix = new DevComponents.DotNetBar.ButtonItem();
            this.oWaitingPic = new CalnoRix.Controls.sxWaitingPic();
            ((System.ComponentModel.ISupportInitialize)(this.oWaitingPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            this.lblStatus.Name = "lblStatus";
            this.lblStatus.PaddingLeft = 140;
            this.lblStatus.Stretch = true;
            this.lblStatus.Text = "Ready...";

            this.oProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.oProgressBar.BackgroundStyle.MarginBottom = 8;
            this.oProgressBar.BackgroundStyle.MarginLeft = 8;
            this.oProgressBar.BackgroundStyle.MarginTop = 8;
            this.oProgressBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.oProgressBar.Location = new System.Drawing.Point(32, 0);
            this.oProgressBar.Name = "oProgressBar";
            this.oProgressBar.Size = new System.Drawing.Size(100, 17);
            this.oProgressBar.TabIndex = 0;

            this.btnThemeBlack.Image = AppResources.Theme_Black_16;
            this.btnThemeBlack.ImagePaddingHorizontal = 8;
            this.btnThemeBlack.Name = "btnThemeBlack";
            this.btnThemeBlack.Text = "Black";
            this.btnThemeBlack.Click += new EventHandler(this.btnThemeBlack_Click);

            this.btnThemeBlue.Image = AppResources.Theme_Blue_16;
            this.btnThemeBlue.ImagePaddingHorizontal = 8;
            this.btnThemeBlue.Name = "btnThemeBlue";
            this.btnThemeBlue.Text = "Blue";
            this.btnThemeBlue.Click += new EventHandler(this.btnThemeBlue_Click);

            this.btnThemeSilver.Image = AppResources.Theme_Silver_16;
            this.btnThemeSilver.ImagePaddingHorizontal = 8;
            this.btnThemeSilver.Name = "btnThemeSilver";
            this.btnThemeSilver.Text = "Silver";
            this.btnThemeSilver.Click += new EventHandler(this.btnThemeSilver_Click);

            this.btnThemeChooser.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnThemeChooser.ImagePaddingHorizontal = 8;
            this.btnThemeChooser.Name = "btnThemeChooser";
            this.btnThemeChooser.PopupSide = DevComponents.DotNetBar.ePopupSide.Top;
            this.btnThemeChooser.SubItems.AddRange(
                new BaseItem[]
                {
                    this.btnThemeBlack, this.btnThemeBlue, this.btnThemeSilver
                });

            this.oSlider.LabelPosition = DevComponents.DotNetBar.eSliderLabelPosition.Right;
            this.oSlider.LabelWidth = 5;
            this.oSlider.Minimum = 20;
            this.oSlider.Name = "oSlider";
            this.oSlider.Value = 100;
            this.oSlider.Width = 100;
            this.oSlider.ValueChanged += new EventHandler(this.oSlider_ValueChanged);

            this.btnCalnoRix.Image = AppResources.Logo_No_Slogen_For_Black_BKG_82x20;
            this.btnCalnoRix.ImagePaddingHorizontal = 8;
            this.btnCalnoRix.Name = "btnCalnoRix";
            this.btnCalnoRix.Click += new EventHandler(this.btnCalnoRix_Click);

            this.oWaitingPic.BackColor = System.Drawing.Color.Transparent;
            this.oWaitingPic.Dock = System.Windows.Forms.DockStyle.Left;
            this.oWaitingPic.eAnimationType = sxWaitingPic.e_AnimationType.CountingHand;
            this.oWaitingPic.Image = ((global::System.Drawing.Image)(resources.GetObject("oWaitingPic.Image")));
            this.oWaitingPic.Location = new System.Drawing.Point(0, 0);
            this.oWaitingPic.Name = "oWaitingPic";
            this.oWaitingPic.RunWithingCompiler = false;
            this.oWaitingPic.Size = new System.Drawing.Size(32, 17);
            this.oWaitingPic.TabIndex = 1;
            this.oWaitingPic.TabStop = false;

            this.AccessibleDescription = "DotNetBar Bar (sxStatusBar)";
            this.AccessibleName = "DotNetBar Bar";
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
            this.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            this.Controls.Add(this.oProgressBar);
            this.Controls.Add(this.oWaitingPic);
            this.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.ResizeHandle;
            this.Items.AddRange(
                new BaseItem[]
                {
                    this.lblStatus, this.btnThemeChooser, this.oSlider, this.btnCalnoRix
                });
            this.ItemSpacing = 5;
            this.Size = new System.Drawing.Size(0, 17);
            this.Stretch = true;
            ((System.ComponentModel.ISupportInitialize)(this.oWaitingPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
