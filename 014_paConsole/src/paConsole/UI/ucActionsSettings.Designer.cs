namespace paConsole.UI
{
    partial class ucActionsSettings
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
            this.cbShowHiddenActions = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // cbShowHiddenActions
            // 
            this.cbShowHiddenActions.BackgroundStyle.Class = "";
            this.cbShowHiddenActions.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbShowHiddenActions.Location = new System.Drawing.Point(32, 48);
            this.cbShowHiddenActions.Name = "cbShowHiddenActions";
            this.cbShowHiddenActions.Size = new System.Drawing.Size(134, 23);
            this.cbShowHiddenActions.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cbShowHiddenActions.TabIndex = 42;
            this.cbShowHiddenActions.Text = "Show Hidden Actions";
            this.cbShowHiddenActions.CheckedChanged += new System.EventHandler(this.cbShowHiddenActions_CheckedChanged);
            // 
            // ucActionsSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbShowHiddenActions);
            this.Name = "ucActionsSettings";
            this.Size = new System.Drawing.Size(590, 458);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.Controls.CheckBoxX cbShowHiddenActions;
    }
}
