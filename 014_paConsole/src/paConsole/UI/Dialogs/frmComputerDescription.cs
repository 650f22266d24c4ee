/*
 * Dialog that edits the description of one or more repository records at once. Init fills the box
 * with the shared description, but only when every record has the same one; if they differ, the
 * box starts empty. It also sets the title from the first record's type. OK applies the box's text
 * to every record in one batch and submits it once. Records that throw are logged and listed for
 * the user, but they do not stop the rest from being applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;

namespace paConsole.UI.Dialogs
{
	public class frmComputerDescription : MetroForm
	{
		private static readonly ILog _log = LogManager.GetLogger("paConsole.UI.Dialogs.frmComputerDescription");

		public frmComputerDescription()
		{
			InitializeComponent();
		}

		/// <summary>
		/// With an empty list the box stays empty and the title keeps its designer value.
		/// </summary>
		public void Init(List<paRepositoryRecord> records)
		{
			_records = records;
			string description = null;
			bool multipleDescription = false;
			bool firstRecord = true;

			foreach (paRepositoryRecord repRecord in _records)
			{
				if (firstRecord)
				{
					description = repRecord.Description;

					// Only the first record decides the title, so a mixed list that starts with a
					// folder is titled "Folders Description".
					if (repRecord is paFolderRecord)
					{
						Text = "Folders Description";
					}
					else
					{
						Text = "Computers Description";
					}

					firstRecord = false;
				}
				else
				{
					// The loop stops at the first difference. For descriptions "A", "A", "B", the
					// third record sets the flag and the box is left empty.
					if (description != repRecord.Description)
					{
						multipleDescription = true;
						break;
					}
				}
			}

			if (!multipleDescription)
			{
				_txtDescription.Text = description;
			}
		}

		/// <summary>
		/// If the records started with differing descriptions and the box is left empty, OK sets
		/// every record's description to an empty string.
		/// </summary>
		private async void BtnOKClick(object sender, EventArgs e)
		{
			try
			{
				BatchFolderUpdate folderUpdate = TreeItemUpdateDispatcher.Instance.InitializeUpdate();
				List<paRepositoryRecord> errorRepositoryRecords = new List<paRepositoryRecord>();

				foreach (paRepositoryRecord repRecord in _records)
				{
					try
					{
						// Each change is added to the shared batch and is not sent until
						// SubmitChanges runs.
						repRecord.SetDescription(_txtDescription.Text, folderUpdate);
					}
					catch (Exception ex)
					{
						errorRepositoryRecords.Add(repRecord);
						_log.Error("Unexpected error occurred.\r\n" + CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
					}
				}

				// The batch is submitted even when some records failed. A failure here jumps to
				// the outer catch, which shows the message and leaves the dialog open.
				await TreeItemUpdateDispatcher.Instance.SubmitChanges(folderUpdate);

				if (errorRepositoryRecords.Count > 0)
				{
					System.Text.StringBuilder msgBuilder = new System.Text.StringBuilder();
					msgBuilder.AppendLine("Failed to apply changes on the following records:");
					foreach (paRepositoryRecord repRecord in errorRepositoryRecords)
					{
						msgBuilder.AppendLine(repRecord.sName);
					}
					DevComponents.DotNetBar.MessageBoxEx.Show(msgBuilder.ToString(), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				DevComponents.DotNetBar.MessageBoxEx.Show(
					ex.Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		private void BtnCancelClick(object sender, EventArgs e)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmComputerDescription));
			this._labelComputerDesc = new DevComponents.DotNetBar.LabelX();
			this._txtDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
			this._panelBottom = new DevComponents.DotNetBar.PanelEx();
			this._buttonCancel = new DevComponents.DotNetBar.ButtonX();
			this._buttonOk = new DevComponents.DotNetBar.ButtonX();
			this._panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// _labelComputerDesc
			// 
			// 
			// 
			// 
			this._labelComputerDesc.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this._labelComputerDesc.Location = new System.Drawing.Point(4, 5);
			this._labelComputerDesc.Name = "_labelComputerDesc";
			this._labelComputerDesc.Size = new System.Drawing.Size(75, 23);
			this._labelComputerDesc.TabIndex = 0;
			this._labelComputerDesc.Text = "Description:";
			// 
			// _txtDescription
			// 
			// 
			// 
			// 
			this._txtDescription.Border.Class = "TextBoxBorder";
			this._txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this._txtDescription.DisabledBackColor = System.Drawing.Color.White;
			this._txtDescription.ForeColor = System.Drawing.Color.Black;
			this._txtDescription.Location = new System.Drawing.Point(4, 28);
			this._txtDescription.Multiline = true;
			this._txtDescription.Name = "_txtDescription";
			this._txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._txtDescription.Size = new System.Drawing.Size(332, 41);
			this._txtDescription.TabIndex = 1;
			// 
			// _panelBottom
			// 
			this._panelBottom.CanvasColor = System.Drawing.SystemColors.Control;
			this._panelBottom.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._panelBottom.Controls.Add(this._buttonCancel);
			this._panelBottom.Controls.Add(this._buttonOk);
			this._panelBottom.DisabledBackColor = System.Drawing.Color.Empty;
			this._panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._panelBottom.Location = new System.Drawing.Point(0, 76);
			this._panelBottom.Name = "_panelBottom";
			this._panelBottom.Size = new System.Drawing.Size(336, 32);
			this._panelBottom.Style.Alignment = System.Drawing.StringAlignment.Center;
			this._panelBottom.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBackground;
			this._panelBottom.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this._panelBottom.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this._panelBottom.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this._panelBottom.Style.GradientAngle = 90;
			this._panelBottom.TabIndex = 2;
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this._buttonCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.Location = new System.Drawing.Point(253, 4);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(75, 23);
			this._buttonCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._buttonCancel.TabIndex = 1;
			this._buttonCancel.Text = "&Cancel";
			this._buttonCancel.Click += new System.EventHandler(this.BtnCancelClick);
			// 
			// _buttonOk
			// 
			this._buttonOk.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this._buttonOk.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
			this._buttonOk.Location = new System.Drawing.Point(172, 4);
			this._buttonOk.Name = "_buttonOk";
			this._buttonOk.Size = new System.Drawing.Size(75, 23);
			this._buttonOk.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
			this._buttonOk.TabIndex = 0;
			this._buttonOk.Text = "&OK";
			this._buttonOk.Click += new System.EventHandler(this.BtnOKClick);
			// 
			// frmComputerDescription
			// 
			this.AcceptButton = this._buttonOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(336, 108);
			this.Controls.Add(this._panelBottom);
			this.Controls.Add(this._txtDescription);
			this.Controls.Add(this._labelComputerDesc);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmComputerDescription";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Machine Description";
			this._panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Fields
		/// <summary>
		/// Set by Init; OK iterates this list, so Init must run before the dialog is shown.
		/// </summary>
		private List<paRepositoryRecord> _records;
		private IContainer components;
		private LabelX _labelComputerDesc;
		private DevComponents.DotNetBar.Controls.TextBoxX _txtDescription;
		private PanelEx _panelBottom;
		private ButtonX _buttonCancel;
		private ButtonX _buttonOk;
		#endregion
	}
}
