/*
 * Dialog that changes the signed-in account's password. Init must run first, because it supplies
 * the account manager and the session provider that the checks and the request depend on. Clicking
 * OK validates the three boxes in order and marks each failing box with a red highlight and an
 * error message. It then sends one ChangePasswordRequest whose result arrives later in
 * OnResetPassword. The dialog closes with OK only after a successful reply; otherwise it stays
 * open so the user can try again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.Validator;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.General;
using CalnoRix.Services;
using UserManagement.DataContracts;

namespace paConsole.UI.Dialogs
{
	public class frmChangePassword : MetroForm
	{
		public frmChangePassword()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Call this before showing the dialog; if it is skipped, the first check throws on a null
		/// provider and the catch below reports it.
		/// </summary>
		public void Init(IAccountManager accountManager)
		{
			_accountManager = accountManager;
			_sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
		}

		private void ChangePassword(object sender, EventArgs e)
		{
			try
			{
                // The && chain stops at the first failure, so a wrong old password leaves the new
                // and confirm boxes unchecked and any earlier marks on them unchanged.
                if (VerifyOldPassword(_txtOldPassword) &&
                    VerifyPassword(_txtNewPassword) &&
				    VerifyPasswordConfirm(_txtNewPassword, _txtConfirmPassword))
				{
					ChangePasswordRequest request = new ChangePasswordRequest
					{
						OldPassword = _txtOldPassword.Text,
						NewPassword = _txtNewPassword.Text
					};
					// The reply comes back through OnResetPassword, so this handler returns with
					// the dialog still open.
					_accountManager.ResetPassword(request, OnResetPassword);
				}
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(string.Format("Error during change password.\r\n{0}", sxDebug.GetRecursiveException(ex)),
								  "Change password error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private bool VerifyOldPassword(Control txtPassword)
		{
			// The comparison is exact and case-sensitive: "Secret" against "secret" gives a
			// non-zero result and fails.
			bool matched = string.Compare(_sessionProvider.GetAccountPassword(), txtPassword.Text) == 0;
			string error = matched ? null : "Incorrect old password";
			SetControlErrorMessage(txtPassword, error);
			return matched;
		}

		private bool VerifyPassword(Control txtPassword)
		{
            // Lengths 8 through 26 inclusive pass, so a 7-character entry fails and a 26-character
            // one passes.
            string error = (txtPassword.Text.Length < 8 || txtPassword.Text.Length > 26) ?
                "Please choose a password which is between 8 and 26 characters long (letters and numbers)" :
				null;

			SetControlErrorMessage(txtPassword, error);

			return string.IsNullOrEmpty(error);
		}

		private bool VerifyPasswordConfirm(Control txtPassword, Control txtConfirmation)
		{
			string error = null;
			if (txtPassword.Text != txtConfirmation.Text)
			{
				error = "Passwords mismatch"; 
			}

			// The mismatch mark goes on the confirmation box, not the new-password box.
			SetControlErrorMessage(txtConfirmation, error);

			return string.IsNullOrEmpty(error);
		}

		private void SetControlErrorMessage(Control control, string error)
		{
			// Passing null or an empty message clears both the highlight and the error icon.
			_highlighter.SetHighlightColor(control, string.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Red);
			_errorProvider.SetError(control, error);
		}

		/// <summary>
		/// Only the new and confirm boxes are wired to this handler, so editing the old password
		/// keeps its mark until the next OK click.
		/// </summary>
		private void OnUserControlChanged(object sender, EventArgs e)
		{
			SetControlErrorMessage(_txtNewPassword, null);
			SetControlErrorMessage(_txtConfirmPassword, null);
		}

		private void OnResetPassword(OperationResponse response)
		{
			// When the helper returns true, this call does nothing further.
			if (sxGeneralHelper.QueueSafeInvoke(this, response))
			{
				return;
			}
			if (!response.Success)
			{
				MessageBoxEx.Show(string.Format("Error during change password.\r\n{0}", response.ErrorDescription),
								  "Change password error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			MessageBoxEx.Show("Change password succeed",
							  "Change password", MessageBoxButtons.OK, MessageBoxIcon.Information);

			// Setting OK here is what tells the caller the password was actually changed.
			DialogResult = DialogResult.OK;
			Close();


		}

		private void OnCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangePassword));
			this._panelUserControls = new DevComponents.DotNetBar.PanelEx();
			this._txtConfirmPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this._txtNewPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this._txtOldPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this._panelButtons = new DevComponents.DotNetBar.PanelEx();
			this._buttonCancel = new DevComponents.DotNetBar.ButtonX();
			this._buttonClose = new DevComponents.DotNetBar.ButtonX();
			this._highlighter = new DevComponents.DotNetBar.Validator.Highlighter();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._panelUserControls.SuspendLayout();
			this._panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _panelUserControls
			// 
			this._panelUserControls.CanvasColor = System.Drawing.SystemColors.Control;
			this._panelUserControls.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._panelUserControls.Controls.Add(this._txtConfirmPassword);
			this._panelUserControls.Controls.Add(this.labelX3);
			this._panelUserControls.Controls.Add(this._txtNewPassword);
			this._panelUserControls.Controls.Add(this.labelX2);
			this._panelUserControls.Controls.Add(this._txtOldPassword);
			this._panelUserControls.Controls.Add(this.labelX1);
			this._panelUserControls.DisabledBackColor = System.Drawing.Color.Empty;
			this._panelUserControls.Dock = System.Windows.Forms.DockStyle.Fill;
			this._panelUserControls.Location = new System.Drawing.Point(0, 0);
			this._panelUserControls.Name = "panelEx1";
			this._panelUserControls.Size = new System.Drawing.Size(445, 115);
			this._panelUserControls.Style.Alignment = System.Drawing.StringAlignment.Center;
			this._panelUserControls.Style.BackColor1.Color = System.Drawing.Color.White;
			this._panelUserControls.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this._panelUserControls.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this._panelUserControls.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this._panelUserControls.Style.GradientAngle = 90;
			this._panelUserControls.TabIndex = 0;
			// 
			// _txtConfirmPassword
			// 
			this._txtConfirmPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this._txtConfirmPassword.Border.Class = "TextBoxBorder";
			this._txtConfirmPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this._txtConfirmPassword.DisabledBackColor = System.Drawing.Color.White;
			this._txtConfirmPassword.ForeColor = System.Drawing.Color.Black;
			this._txtConfirmPassword.Location = new System.Drawing.Point(156, 71);
			this._txtConfirmPassword.Name = "_txtConfirmPassword";
			this._txtConfirmPassword.PreventEnterBeep = true;
			this._txtConfirmPassword.Size = new System.Drawing.Size(266, 20);
			this._txtConfirmPassword.TabIndex = 2;
			this._txtConfirmPassword.UseSystemPasswordChar = true;
			this._txtConfirmPassword.TextChanged += new System.EventHandler(this.OnUserControlChanged);
			// 
			// labelX3
			// 
			// 
			// 
			// 
			this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX3.Location = new System.Drawing.Point(11, 69);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(128, 23);
			this.labelX3.TabIndex = 0;
			this.labelX3.Text = "Confirm New Password:";
			// 
			// _txtNewPassword
			// 
			this._txtNewPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this._txtNewPassword.Border.Class = "TextBoxBorder";
			this._txtNewPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this._txtNewPassword.DisabledBackColor = System.Drawing.Color.White;
			this._txtNewPassword.ForeColor = System.Drawing.Color.Black;
			this._txtNewPassword.Location = new System.Drawing.Point(156, 42);
			this._txtNewPassword.Name = "_txtNewPassword";
			this._txtNewPassword.PreventEnterBeep = true;
			this._txtNewPassword.Size = new System.Drawing.Size(266, 20);
			this._txtNewPassword.TabIndex = 1;
			this._txtNewPassword.UseSystemPasswordChar = true;
			this._txtNewPassword.TextChanged += new System.EventHandler(this.OnUserControlChanged);
			// 
			// labelX2
			// 
			// 
			// 
			// 
			this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX2.Location = new System.Drawing.Point(11, 40);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(128, 23);
			this.labelX2.TabIndex = 0;
			this.labelX2.Text = "New Password:";
			// 
			// _txtOldPassword
			// 
			this._txtOldPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this._txtOldPassword.Border.Class = "TextBoxBorder";
			this._txtOldPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this._txtOldPassword.DisabledBackColor = System.Drawing.Color.White;
			this._txtOldPassword.ForeColor = System.Drawing.Color.Black;
			this._txtOldPassword.Location = new System.Drawing.Point(156, 15);
			this._txtOldPassword.Name = "_txtOldPassword";
			this._txtOldPassword.PreventEnterBeep = true;
			this._txtOldPassword.Size = new System.Drawing.Size(266, 20);
			this._txtOldPassword.TabIndex = 0;
			this._txtOldPassword.UseSystemPasswordChar = true;
			// 
			// labelX1
			// 
			// 
			// 
			// 
			this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX1.Location = new System.Drawing.Point(11, 13);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(128, 23);
			this.labelX1.TabIndex = 0;
			this.labelX1.Text = "Old Password:";
			// 
			// _panelButtons
			// 
			this._panelButtons.CanvasColor = System.Drawing.SystemColors.Control;
			this._panelButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._panelButtons.Controls.Add(this._buttonCancel);
			this._panelButtons.Controls.Add(this._buttonClose);
			this._panelButtons.DisabledBackColor = System.Drawing.Color.Empty;
			this._panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._panelButtons.Location = new System.Drawing.Point(0, 115);
			this._panelButtons.Name = "_panelButtons";
			this._panelButtons.Size = new System.Drawing.Size(445, 44);
			this._panelButtons.Style.Alignment = System.Drawing.StringAlignment.Center;
			this._panelButtons.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBackground;
			this._panelButtons.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this._panelButtons.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this._panelButtons.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this._panelButtons.Style.GradientAngle = 90;
			this._panelButtons.TabIndex = 2;
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this._buttonCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.Location = new System.Drawing.Point(348, 11);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(75, 23);
			this._buttonCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._buttonCancel.TabIndex = 1;
			this._buttonCancel.Text = "&Cancel";
			this._highlighter.SetValidationMember(this._buttonCancel, null);
			this._buttonCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// _buttonClose
			// 
			this._buttonClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this._buttonClose.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
			this._buttonClose.Location = new System.Drawing.Point(267, 11);
			this._buttonClose.Name = "_buttonClose";
			this._buttonClose.Size = new System.Drawing.Size(75, 23);
			this._buttonClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._buttonClose.TabIndex = 0;
			this._buttonClose.Text = "&OK";
			this._highlighter.SetValidationMember(this._buttonClose, null);
			this._buttonClose.Click += new System.EventHandler(this.ChangePassword);
			// 
			// _highlighter
			// 
            this._highlighter.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// frmChangePassword
			// 
			this.AcceptButton = this._buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(445, 159);
			this.Controls.Add(this._panelUserControls);
			this.Controls.Add(this._panelButtons);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmChangePassword";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change Password";
			this._panelUserControls.ResumeLayout(false);
			this._panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Fields
		/// <summary>
		/// Set by Init and used to send the change request.
		/// </summary>
		private IAccountManager _accountManager;
		/// <summary>
		/// Set by Init and used to read the current password for the old-password check.
		/// </summary>
		private IZalriVioSessionProvider _sessionProvider;
		private IContainer components;
		private PanelEx _panelUserControls;
		private TextBoxX _txtConfirmPassword;
		private LabelX labelX3;
		private TextBoxX _txtNewPassword;
		private LabelX labelX2;
		private TextBoxX _txtOldPassword;
		private LabelX labelX1;
		private PanelEx _panelButtons;
		private ButtonX _buttonCancel;
		private ButtonX _buttonClose;
		private Highlighter _highlighter;
		private ErrorProvider _errorProvider;

		#endregion
	}
}
