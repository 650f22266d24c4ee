/*
 * Modal wait dialog shown while a search fills a SearchResultQueue. ShowIt stores the queue,
 * starts a one-second timer and blocks in ShowDialog. Each tick hides the dialog once the queue
 * has items or is null. Cancel sets the ManualResetEvent passed to the constructor, raises
 * UserStopedSearchEvent, then hides. SafeHide may be called from any thread.
 */
using System;
using Properties = paConsole.UI.Properties;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using CalnoRix.FileMasterUI.Controls;
using System.Threading;

namespace CalnoRix.FileMasterUI.Dialogs
{
    public class WaitWhileSearching : MetroForm
    {
        /// <summary>
        /// Owned by the caller; this dialog only sets it and never resets it.
        /// </summary>
        ManualResetEvent _userStopedSearchEvent;
        EventHandler _userStopedSearch;
        SearchResultQueue queue;

        IContainer components;
        System.Windows.Forms.Timer timer;
        protected DevComponents.DotNetBar.PanelEx panelEx1;
        PictureBox pictureBox1;
        DevComponents.DotNetBar.ButtonX cancelBtn;
        Label label1;

        #region Events

        public event EventHandler UserStopedSearchEvent
        {
            add { _userStopedSearch = (EventHandler) Delegate.Combine(_userStopedSearch, value); }
            remove { _userStopedSearch = (EventHandler) Delegate.Remove(_userStopedSearch, value); }
        }

        void OnUserStopedSearch()
        {
            if (_userStopedSearch != null)
                _userStopedSearch(this, EventArgs.Empty);
        }
        #endregion

        public WaitWhileSearching(ManualResetEvent userStopedSearchEvent)
        {
            InitializeComponent();
            _userStopedSearchEvent = userStopedSearchEvent;
        }

        public void SafeHide()
        {
            // A dialog that is already hidden returns at once without marshalling.
            if (!this.Visible)
                return;

            // From a worker thread the call is posted to the UI thread, where Visible is checked
            // again.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(SafeHide));

            else
                this.Hide();
        }
        internal void ShowIt(SearchResultQueue queue)
        {
            this.queue = queue;
            timer.Enabled = true;
            this.ShowDialog();
        }
        void timer_Tick(object sender, EventArgs e)
        {
            // Hiding a form shown with ShowDialog ends its modal loop, so ShowIt returns; the
            // timer is stopped so later ticks do nothing.
            if (queue == null || queue.Count > 0)
            {
                timer.Enabled = false;
                this.Hide();
            }
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // The event is set before the handlers run, so handlers already see the stop signal.
            _userStopedSearchEvent.Set();
            OnUserStopedSearch();
            this.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitWhileSearching));
            components = new System.ComponentModel.Container();
            timer = new System.Windows.Forms.Timer(components);
            cancelBtn = new DevComponents.DotNetBar.ButtonX();
            label1 = new System.Windows.Forms.Label();
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            timer.Interval = 1000;
            panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            panelEx1.Controls.Add(pictureBox1);
            panelEx1.Controls.Add(cancelBtn);
            panelEx1.Controls.Add(label1);
            panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            panelEx1.Dock = DockStyle.Fill;
            panelEx1.Location = new System.Drawing.Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new System.Drawing.Size(269, 95);
            panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 17;
            pictureBox1.BackgroundImageLayout = ImageLayout.None;
            pictureBox1.ForeColor = System.Drawing.Color.Black;
            pictureBox1.Image = Properties.Resources.ajax_loader;
            pictureBox1.Location = new System.Drawing.Point(24, 15);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(53, 50);
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;
            cancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelBtn.Location = new System.Drawing.Point(170, 56);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new System.Drawing.Size(75, 23);
            cancelBtn.TabIndex = 4;
            cancelBtn.Text = "Cancel";
            cancelBtn.Click += new System.EventHandler(cancelBtn_Click);
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(78, 27);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(143, 13);
            label1.TabIndex = 3;
            label1.Text = "Searching the files systems...";
            AcceptButton = cancelBtn;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            CancelButton = cancelBtn;
            ClientSize = new System.Drawing.Size(269, 95);
            Controls.Add(panelEx1);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "WaitWhileSearching";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Find";
            panelEx1.ResumeLayout(false);
            panelEx1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
        }
    }
}
