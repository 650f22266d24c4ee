/*
 * A form that shows the signed-in account's full name in an editable box and, on Send, asks the
 * server to send a T-shirt request through the login engine. Init must run first, because both the
 * click handler and the callback read the account from the engine it stores. The click handler
 * only starts the request. The result arrives later in OnSendMeTShirtResponse, which shows success
 * and closes the dialog with OK, or shows the error and leaves the form open.
 */
using System;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using DevComponents.DotNetBar.Metro;
using UserManagement.DataContracts;
using CalnoRix.General;

namespace paConsole.UI.AlertOnStatus
{
    public class frmTShirtUserDetails : MetroForm
    {
        /// <summary>
        /// Stays null until Init; if Send is clicked before that, the null reference is caught and
        /// shown as a send error.
        /// </summary>
        private ZalriVio.WCFConnector.Engines.LogInEngine Engine = null;

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX labelX1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtUserName;
        private DevComponents.DotNetBar.ButtonX btnSend;

        public frmTShirtUserDetails()
        {
            InitializeComponent();
        }

        public void Init(ZalriVio.WCFConnector.Engines.LogInEngine engine)
        {
            // Assigned before the check, so a null engine is stored and then the exception is
            // thrown.
            Engine = engine;
            if (Engine == null)
            {
                throw new Exception("Engine is null");
            }
            // Prefills the full name, e.g. "Ann" and "Lee" give "Ann Lee".
            this.txtUserName.Text = Engine.CurrentAccount.FirstName + " " + Engine.CurrentAccount.LastName;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                SendMeTShirtRequest oRequest = new SendMeTShirtRequest();
                oRequest.UserName = Engine.CurrentAccount.UserName;
                // FirstName carries the whole edited box text, so "Ann Lee" is sent as FirstName.
                oRequest.FirstName = this.txtUserName.Text;
                // The result is not returned here; it comes through the CallBack,
                // OnSendMeTShirtResponse.
                OperationRequest request = new OperationRequest() { Type = OperationType.SendMeTShirt, Request = oRequest, CallBack = OnSendMeTShirtResponse };
                Engine.StartOperation(request);
            }
            catch (Exception exc)
            {
                // Covers only failures while building or starting the request; server-side errors
                // come back through the callback.
                string strMsg = "Error during send T-Shirt request mail. " + sxDebug.GetRecursiveException(exc);
                DevComponents.DotNetBar.MessageBoxEx.Show(strMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        void OnSendMeTShirtResponse(OperationResponse response)
        {
            // When QueueSafeInvoke returns true the handler stops here; the code below runs only
            // when it returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { response })) return;

            try
            {
                SendMeTShirtResponse oResponse = response.Response as SendMeTShirtResponse;
                // A missing response or one of another type is ignored, and the form stays open.
                if (oResponse == null)
                    return;
                // Rethrown so that the catch below shows the server's message.
                if (oResponse.oException != null)
                    throw new Exception(oResponse.oException.Message);

                DevComponents.DotNetBar.MessageBoxEx.Show("T-Shirt request send succesfuly.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Lets the caller of ShowDialog detect that the request succeeded.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception exc)
            {
                string strMsg = string.Format("Error during send T-Shirt request.\r\n{0}\r\nPlease try later.", sxDebug.GetRecursiveException(exc));
                DevComponents.DotNetBar.MessageBoxEx.Show(strMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTShirtUserDetails));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.txtUserName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnSend = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(637, 236);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 229F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtUserName, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnSend, 4, 7);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 8;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(637, 236);
            this.transparentTableLayoutPanel1.TabIndex = 1;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.Location = new System.Drawing.Point(23, 23);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(89, 24);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "User Name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Border.Class = "TextBoxBorder";
            this.txtUserName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUserName.Location = new System.Drawing.Point(118, 23);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(223, 20);
            this.txtUserName.TabIndex = 1;
            // 
            // btnSend
            // 
            this.btnSend.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSend.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSend.Location = new System.Drawing.Point(367, 196);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "&Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // frmTShirtUserDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(637, 236);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTShirtUserDetails";
            this.Text = "Free T-Shirt";
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
