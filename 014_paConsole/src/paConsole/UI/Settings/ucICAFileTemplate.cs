/*
 * Shows the ICA session template text in an editable multiline box and saves it as
 * TemplateICAFile.ica in the persistent folder. Init loads the current template and disables Save,
 * and any later edit enables it again. Discard reloads through Init. Default puts the default
 * template in the box, which counts as an edit. Save writes the text as ASCII, and a failure is
 * only logged as a warning.
 */
using System;
using System.IO;
using System.Windows.Forms;
using paConsole.UI.Settings;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Controls.Transparent;
using CalnoRix.General;

namespace paConsole.UI.Settings
{
	public class ucICAFileTemplate : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.Controls.TextBoxX txtFile;
		private DevComponents.DotNetBar.ButtonX btnSave;
		private DevComponents.DotNetBar.ButtonX btnDiscard;
		private DevComponents.DotNetBar.ButtonX btnDefault;

		public ucICAFileTemplate()
		{
			InitializeComponent();
		}

		public void Init()
		{
			txtFile.Text = RemoteAssistanceEventHandler.GetICATemplateFile();
			// This must follow the Text assignment, because setting Text fires
			// txtFile_TextChanged, which enables Save again.
			btnSave.Enabled = false;
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			string strFilePath = Utils.PersistentFolder + @"\" + "TemplateICAFile.ica";
			StreamWriter sw = null;
			try
			{
				sw = libSecureStream.SecureStream.GetStreamWriter(strFilePath, false, System.Text.Encoding.ASCII);
				// WriteLine adds a line terminator after the box contents.
				sw.WriteLine(txtFile.Text);
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so the user gets no message and Save
				// stays enabled.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Remote Assistance", 0, "Failed to write the default ica template file to {0}.\r\n{1}", strFilePath, sxDebug.GetRecursiveException(ex));
			}
			finally
			{
				// sw is still null here when GetStreamWriter threw.
				if (sw != null)
				{
					sw.Close();
				}
			}
		}

		private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
		{

		}

		private void txtFile_TextChanged(object sender, EventArgs e)
		{
			// This fires for user edits and for every programmatic Text change, including those
			// from Init and btnDefault_Click.
			this.btnSave.Enabled = true;
		}

		private void btnDiscard_Click(object sender, EventArgs e)
		{
			Init();
		}

		private void btnDefault_Click(object sender, EventArgs e)
		{
			txtFile.Text = RemoteAssistanceEventHandler.GetDefaultICAFile();
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.txtFile = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.btnSave = new DevComponents.DotNetBar.ButtonX();
			this.btnDiscard = new DevComponents.DotNetBar.ButtonX();
			this.btnDefault = new DevComponents.DotNetBar.ButtonX();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.Controls.Add(this.labelX1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtFile, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnSave, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.btnDiscard, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.btnDefault, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(422, 313);
			this.tableLayoutPanel1.TabIndex = 0;
			this.tableLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel1_Paint);
			// 
			// labelX1
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.labelX1, 3);
			this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX1.Location = new System.Drawing.Point(3, 3);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(416, 22);
			this.labelX1.TabIndex = 0;
			this.labelX1.Text = "ICA file template for ica session remote assistance";
			// 
			// txtFile
			// 
			this.txtFile.Border.Class = "TextBoxBorder";
			this.tableLayoutPanel1.SetColumnSpan(this.txtFile, 3);
			this.txtFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtFile.Location = new System.Drawing.Point(3, 31);
			this.txtFile.Multiline = true;
			this.txtFile.Name = "txtFile";
			this.txtFile.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtFile.Size = new System.Drawing.Size(416, 251);
			this.txtFile.TabIndex = 1;
			this.txtFile.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
			// 
			// btnSave
			// 
			this.btnSave.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnSave.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnSave.Location = new System.Drawing.Point(375, 288);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(44, 22);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save";
			this.btnSave.Tooltip = "Saves the tempplate file content.";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnDiscard
			// 
			this.btnDiscard.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnDiscard.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnDiscard.Location = new System.Drawing.Point(325, 288);
			this.btnDiscard.Name = "btnDiscard";
			this.btnDiscard.Size = new System.Drawing.Size(44, 22);
			this.btnDiscard.TabIndex = 3;
			this.btnDiscard.Text = "Discard";
			this.btnDiscard.Tooltip = "Discards the changes made without saving";
			this.btnDiscard.Click += new System.EventHandler(this.btnDiscard_Click);
			// 
			// btnDefault
			// 
			this.btnDefault.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDefault.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnDefault.Location = new System.Drawing.Point(269, 288);
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Size = new System.Drawing.Size(50, 22);
			this.btnDefault.TabIndex = 4;
			this.btnDefault.Text = "Default";
			this.btnDefault.Tooltip = "Get the default ica file template";
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			// 
			// ucICAFileTemplate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ucICAFileTemplate";
			this.Size = new System.Drawing.Size(422, 313);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion
	}
}
