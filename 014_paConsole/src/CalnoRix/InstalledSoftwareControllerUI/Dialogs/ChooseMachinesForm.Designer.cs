namespace CalnoRix.InstalledSoftwareControllerUI.Dialogs
{
    partial class ChooseMachinesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// the contents of this method with the code enitor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseMachinesForm));
            this.executeBtn = new DevComponents.DotNetBar.ButtonX();
            this.cancelBtn = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblDescription = new DevComponents.DotNetBar.LabelX();
            this.machinesList1 = new CalnoRix.InstalledSoftwareControllerUI.Controls.MachinesList();
            this.Machine = new System.Windows.Forms.ColumnHeader();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // executeBtn
            // 
            this.executeBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.executeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.executeBtn.Location = new System.Drawing.Point(178, 191);
            this.executeBtn.Name = "executeBtn";
            this.executeBtn.Size = new System.Drawing.Size(75, 23);
            this.executeBtn.TabIndex = 1;
            this.executeBtn.Text = "&OK";
            this.executeBtn.Click += new System.EventHandler(this.ExecuteBtnClick);
            // 
            // cancelBtn
            // 
            this.cancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelBtn.Location = new System.Drawing.Point(259, 191);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.Click += new System.EventHandler(this.CancelBtnClick);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.panelEx1.Controls.Add(this.lblDescription);
            this.panelEx1.Controls.Add(this.machinesList1);
            this.panelEx1.Controls.Add(this.cancelBtn);
            this.panelEx1.Controls.Add(this.executeBtn);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(346, 225);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.Gainsboro;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.Gainsboro;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 3;
            // 
            // lblDescription
            // 
            this.lblDescription.BackgroundStyle.Class = "";
            this.lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDescription.Location = new System.Drawing.Point(12, 4);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(322, 57);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "The following action will be performed on the selected machines.\r\n";
            this.lblDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDescription.WordWrap = true;
            // 
            // machinesList1
            // 
            this.machinesList1.CheckBoxes = true;
            this.machinesList1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Machine});
            this.machinesList1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.machinesList1.Location = new System.Drawing.Point(12, 67);
            this.machinesList1.Name = "machinesList1";
            this.machinesList1.ShowItemToolTips = true;
            this.machinesList1.Size = new System.Drawing.Size(322, 118);
            this.machinesList1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.machinesList1.TabIndex = 0;
            this.machinesList1.UseCompatibleStateImageBehavior = false;
            this.machinesList1.View = System.Windows.Forms.View.Details;
            // 
            // Machine
            // 
            this.Machine.Width = 150;
            // 
            // ChooseMachinesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 225);
            this.Controls.Add(this.panelEx1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "ChooseMachinesForm";
            this.Text = "Choose Machines";
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX executeBtn;
        private DevComponents.DotNetBar.ButtonX cancelBtn;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lblDescription;

        private System.Windows.Forms.ColumnHeader Machine;
    }
}
