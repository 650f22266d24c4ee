namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    partial class ucFollowupWebHook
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
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.secondaryErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.templateLabel = new System.Windows.Forms.Label();
            this.uriDescriptionLinkLabel = new System.Windows.Forms.LinkLabel();
            this.uriTextBox = new System.Windows.Forms.TextBox();
            this.uriLable = new System.Windows.Forms.Label();
            this.methodLable = new System.Windows.Forms.Label();
            this.methodTypeComboBox = new System.Windows.Forms.ComboBox();
            this.ucTemplateComboBox = new ucTemplateComboBox();
            this.testButton = new System.Windows.Forms.Button();
            this.testResultLable = new System.Windows.Forms.Label();
            this.errorTextBox = new System.Windows.Forms.TextBox();
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.errorIconLable = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // secondaryErrorProvider
            // 
            this.secondaryErrorProvider.ContainerControl = this;
            // 
            // templateLabel
            // 
            this.templateLabel.AutoSize = true;
            this.templateLabel.Location = new System.Drawing.Point(7, 162);
            this.templateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.templateLabel.Name = "TemplateLabel";
            this.templateLabel.Size = new System.Drawing.Size(68, 16);
            this.templateLabel.TabIndex = 41;
            this.templateLabel.Text = "Template:";
            // 
            // uriDescriptionLinkLabel
            // 
            this.uriDescriptionLinkLabel.AutoSize = true;
            this.uriDescriptionLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(8, 9);
            this.uriDescriptionLinkLabel.Location = new System.Drawing.Point(88, 113);
            this.uriDescriptionLinkLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.uriDescriptionLinkLabel.Name = "uriDescriptionLinkLabel";
            this.uriDescriptionLinkLabel.Size = new System.Drawing.Size(345, 20);
            this.uriDescriptionLinkLabel.TabIndex = 40;
            this.uriDescriptionLinkLabel.TabStop = true;
            this.uriDescriptionLinkLabel.Text = "Trigger Variables can be used with URI, header and body";
            this.uriDescriptionLinkLabel.UseCompatibleTextRendering = true;
            this.uriDescriptionLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UriLinkLabelClicked);
            // 
            // uriTextBox
            // 
            this.uriTextBox.Location = new System.Drawing.Point(85, 86);
            this.uriTextBox.Margin = new System.Windows.Forms.Padding(4);
            this.uriTextBox.Name = "uriTextBox";
            this.uriTextBox.Size = new System.Drawing.Size(413, 22);
            this.uriTextBox.TabIndex = 39;
            this.uriTextBox.Enter += new System.EventHandler(this.UriTextBoxEnter);
            this.uriTextBox.Leave += new System.EventHandler(this.UriTextBoxLeave);
            // 
            // uriLable
            // 
            this.uriLable.AutoSize = true;
            this.uriLable.Location = new System.Drawing.Point(43, 90);
            this.uriLable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.uriLable.Name = "uriLable";
            this.uriLable.Size = new System.Drawing.Size(33, 16);
            this.uriLable.TabIndex = 38;
            this.uriLable.Text = "URI:";
            // 
            // methodLable
            // 
            this.methodLable.AutoSize = true;
            this.methodLable.Location = new System.Drawing.Point(20, 44);
            this.methodLable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.methodLable.Name = "methodLable";
            this.methodLable.Size = new System.Drawing.Size(55, 16);
            this.methodLable.TabIndex = 37;
            this.methodLable.Text = "Method:";
            // 
            // methodTypeComboBox
            // 
            this.methodTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.methodTypeComboBox.FormattingEnabled = true;
            this.methodTypeComboBox.ImeMode = System.Windows.Forms.ImeMode.On;
            this.methodTypeComboBox.Location = new System.Drawing.Point(85, 41);
            this.methodTypeComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.methodTypeComboBox.Name = "methodTypeComboBox";
            this.methodTypeComboBox.Size = new System.Drawing.Size(160, 24);
            this.methodTypeComboBox.TabIndex = 36;
            // 
            // ucTemplateComboBox
            // 
            this.ucTemplateComboBox.AutoSize = true;
            this.ucTemplateComboBox.Location = new System.Drawing.Point(85, 159);
            this.ucTemplateComboBox.Margin = new System.Windows.Forms.Padding(5);
            this.ucTemplateComboBox.Name = "ucTemplateComboBox";
            this.ucTemplateComboBox.Size = new System.Drawing.Size(413, 26);
            this.ucTemplateComboBox.TabIndex = 35;
            // 
            // testButton
            // 
            this.testButton.Location = new System.Drawing.Point(85, 214);
            this.testButton.Margin = new System.Windows.Forms.Padding(4);
            this.testButton.Name = "TestButton";
            this.testButton.Size = new System.Drawing.Size(100, 28);
            this.testButton.TabIndex = 42;
            this.testButton.Text = "Test";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new System.EventHandler(this.TestButtonClick);
            // 
            // testResultLable
            // 
            this.testResultLable.AutoSize = true;
            this.testResultLable.Location = new System.Drawing.Point(200, 220);
            this.testResultLable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.testResultLable.MaximumSize = new System.Drawing.Size(267, 16);
            this.testResultLable.Name = "testResultLable";
            this.testResultLable.Size = new System.Drawing.Size(0, 16);
            this.testResultLable.TabIndex = 43;
            // 
            // errorTextBox
            // 
            this.errorTextBox.BackColor = this.BackColor;
            this.errorTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.errorTextBox, DevComponents.DotNetBar.eAmbientSettings.None);
            this.errorTextBox.ForeColor = System.Drawing.Color.Red;
            this.errorTextBox.Location = new System.Drawing.Point(85, 254);
            this.errorTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.errorTextBox.Multiline = true;
            this.errorTextBox.Name = "errorTextBox";
            this.errorTextBox.ReadOnly = true;
            this.errorTextBox.Size = new System.Drawing.Size(333, 85);
            this.errorTextBox.TabIndex = 44;
            this.errorTextBox.Visible = false;
            // 
            // errorIconLable
            // 
            this.errorIconLable.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.errorIconLable.Image = global::paConsole.UI.Properties.Resources.followuprunaction_checkmark_circle;
            this.errorIconLable.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.errorIconLable.Location = new System.Drawing.Point(23, 254);
            this.errorIconLable.Name = "errorIconLable";
            this.errorIconLable.Size = new System.Drawing.Size(46, 29);
            this.errorIconLable.TabIndex = 46;
            this.errorIconLable.Visible = false;
            // 
            // ucFollowupWebHook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.errorIconLable);
            this.Controls.Add(this.errorTextBox);
            this.Controls.Add(this.testResultLable);
            this.Controls.Add(this.testButton);
            this.Controls.Add(this.templateLabel);
            this.Controls.Add(this.ucTemplateComboBox);
            this.Controls.Add(this.uriDescriptionLinkLabel);
            this.Controls.Add(this.uriTextBox);
            this.Controls.Add(this.uriLable);
            this.Controls.Add(this.methodLable);
            this.Controls.Add(this.methodTypeComboBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(528, 369);
            this.Name = "ucFollowupWebHook";
            this.Size = new System.Drawing.Size(596, 434);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ErrorProvider secondaryErrorProvider;
        private System.Windows.Forms.Label templateLabel;
        private ucTemplateComboBox ucTemplateComboBox;
        private System.Windows.Forms.LinkLabel uriDescriptionLinkLabel;
        private System.Windows.Forms.TextBox uriTextBox;
        private System.Windows.Forms.Label uriLable;
        private System.Windows.Forms.Label methodLable;
        private System.Windows.Forms.ComboBox methodTypeComboBox;
        private System.Windows.Forms.Button testButton;
        private System.Windows.Forms.Label testResultLable;
        private System.Windows.Forms.TextBox errorTextBox;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
        private DevComponents.DotNetBar.LabelX errorIconLable;
    }
}
