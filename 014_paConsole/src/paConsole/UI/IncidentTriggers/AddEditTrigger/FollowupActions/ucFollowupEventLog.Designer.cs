namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	partial class ucFollowupEventLog
	{
		private System.ComponentModel.IContainer components = null;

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
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxTemplate = new ucTemplateComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbxEventType = new System.Windows.Forms.ComboBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 21.05263F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 78.94736F));
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.cbxTemplate, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.cbxEventType, 1, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.tableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(360, 73);
			this.tableLayoutPanel1.TabIndex = 93;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.label2, DevComponents.DotNetBar.eAmbientSettings.None);
			this.label2.Location = new System.Drawing.Point(3, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(69, 31);
			this.label2.TabIndex = 0;
			this.label2.Text = "Event type:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// cbxTemplate
			// 
			this.cbxTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.cbxTemplate, DevComponents.DotNetBar.eAmbientSettings.None);
			this.cbxTemplate.Location = new System.Drawing.Point(78, 46);
			this.cbxTemplate.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.cbxTemplate.Name = "cbxTemplate";
			this.cbxTemplate.Size = new System.Drawing.Size(279, 21);
			this.cbxTemplate.TabIndex = 92;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.label1, DevComponents.DotNetBar.eAmbientSettings.None);
			this.label1.Location = new System.Drawing.Point(3, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(69, 32);
			this.label1.TabIndex = 90;
			this.label1.Text = "Template:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbxEventType
			// 
			this.cbxEventType.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbxEventType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.cbxEventType, DevComponents.DotNetBar.eAmbientSettings.None);
			this.cbxEventType.FormattingEnabled = true;
			this.cbxEventType.Location = new System.Drawing.Point(78, 15);
			this.cbxEventType.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.cbxEventType.Name = "cbxEventType";
			this.cbxEventType.Size = new System.Drawing.Size(279, 21);
			this.cbxEventType.TabIndex = 1;
			// 
			// ucFollowupEventLog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ucFollowupEventLog";
			this.Size = new System.Drawing.Size(360, 382);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ComboBox cbxEventType;
		private System.Windows.Forms.Label label2;
		private ucTemplateComboBox cbxTemplate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
	}
}
