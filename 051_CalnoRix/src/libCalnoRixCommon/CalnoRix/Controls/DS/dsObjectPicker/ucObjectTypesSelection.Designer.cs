namespace libCalnoRixCommon.CalnoRix.Controls.DS.dsObjectPicker
{
    partial class ucObjectTypesSelection
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBKG = new DevComponents.DotNetBar.PanelEx();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlObjectTypeUsers = new System.Windows.Forms.Panel();
            this.lblObjectTypesUsers = new System.Windows.Forms.Label();
            this.picObjectTypeUser = new System.Windows.Forms.PictureBox();
            this.chkObjectTypeUsers = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlObjectTypesComputers = new System.Windows.Forms.Panel();
            this.lblObjectTypesComputers = new System.Windows.Forms.Label();
            this.picObjectTypesComputers = new System.Windows.Forms.PictureBox();
            this.chkObjectTypesComputer = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlObjectTypesGroups = new System.Windows.Forms.Panel();
            this.lblObjectTypesGroups = new System.Windows.Forms.Label();
            this.picObjectTypesGroups = new System.Windows.Forms.PictureBox();
            this.chkObjectTypesGroups = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlObjectTypeContainer = new System.Windows.Forms.Panel();
            this.lblObjectTypeContainer = new System.Windows.Forms.Label();
            this.picObjectTypeContainer = new System.Windows.Forms.PictureBox();
            this.chkObjectTypeContainer = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlObjectTypesOU = new System.Windows.Forms.Panel();
            this.lblObjectTypesOUs = new System.Windows.Forms.Label();
            this.picObjectTypesOU = new System.Windows.Forms.PictureBox();
            this.chkObjectTypesOU = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlObjectTypesOthers = new System.Windows.Forms.Panel();
            this.lblObjectTypesOthers = new System.Windows.Forms.Label();
            this.picObjectTypesOthers = new System.Windows.Forms.PictureBox();
            this.chkObjectTypesOthers = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlBKG.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlObjectTypeUsers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypeUser)).BeginInit();
            this.pnlObjectTypesComputers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesComputers)).BeginInit();
            this.pnlObjectTypesGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesGroups)).BeginInit();
            this.pnlObjectTypeContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypeContainer)).BeginInit();
            this.pnlObjectTypesOU.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesOU)).BeginInit();
            this.pnlObjectTypesOthers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesOthers)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBKG
            // 
            this.pnlBKG.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBKG.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlBKG.Controls.Add(this.flowLayoutPanel1);
            this.pnlBKG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBKG.Location = new System.Drawing.Point(0, 0);
            this.pnlBKG.Name = "pnlBKG";
            this.pnlBKG.Size = new System.Drawing.Size(166, 191);
            // 
            // 
            // 
            this.pnlBKG.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBKG.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBKG.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBKG.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBKG.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBKG.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBKG.Style.GradientAngle = 90;
            this.pnlBKG.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypeUsers);
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypesComputers);
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypesGroups);
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypeContainer);
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypesOU);
            this.flowLayoutPanel1.Controls.Add(this.pnlObjectTypesOthers);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(166, 191);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // pnlObjectTypeUsers
            // 
            this.pnlObjectTypeUsers.Controls.Add(this.lblObjectTypesUsers);
            this.pnlObjectTypeUsers.Controls.Add(this.picObjectTypeUser);
            this.pnlObjectTypeUsers.Controls.Add(this.chkObjectTypeUsers);
            this.pnlObjectTypeUsers.Location = new System.Drawing.Point(3, 3);
            this.pnlObjectTypeUsers.Name = "pnlObjectTypeUsers";
            this.pnlObjectTypeUsers.Size = new System.Drawing.Size(120, 18);
            this.pnlObjectTypeUsers.TabIndex = 1;
            // 
            // lblObjectTypesUsers
            // 
            this.lblObjectTypesUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypesUsers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypesUsers.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypesUsers.Name = "lblObjectTypesUsers";
            this.lblObjectTypesUsers.Size = new System.Drawing.Size(80, 18);
            this.lblObjectTypesUsers.TabIndex = 2;
            this.lblObjectTypesUsers.Text = "Users";
            this.lblObjectTypesUsers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypeUser
            // 
            this.picObjectTypeUser.BackgroundImage = global::Scheduling.AppResources.ActiveDirectoryUser16;
            this.picObjectTypeUser.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypeUser.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypeUser.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypeUser.Name = "picObjectTypeUser";
            this.picObjectTypeUser.Size = new System.Drawing.Size(20, 18);
            this.picObjectTypeUser.TabIndex = 1;
            this.picObjectTypeUser.TabStop = false;
            // 
            // chkObjectTypeUsers
            // 
            this.chkObjectTypeUsers.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypeUsers.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypeUsers.Name = "chkObjectTypeUsers";
            this.chkObjectTypeUsers.Size = new System.Drawing.Size(20, 18);
            this.chkObjectTypeUsers.TabIndex = 0;
            // 
            // pnlObjectTypesComputers
            // 
            this.pnlObjectTypesComputers.Controls.Add(this.lblObjectTypesComputers);
            this.pnlObjectTypesComputers.Controls.Add(this.picObjectTypesComputers);
            this.pnlObjectTypesComputers.Controls.Add(this.chkObjectTypesComputer);
            this.pnlObjectTypesComputers.Location = new System.Drawing.Point(3, 27);
            this.pnlObjectTypesComputers.Name = "pnlObjectTypesComputers";
            this.pnlObjectTypesComputers.Size = new System.Drawing.Size(120, 18);
            this.pnlObjectTypesComputers.TabIndex = 3;
            // 
            // lblObjectTypesComputers
            // 
            this.lblObjectTypesComputers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypesComputers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypesComputers.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypesComputers.Name = "lblObjectTypesComputers";
            this.lblObjectTypesComputers.Size = new System.Drawing.Size(80, 18);
            this.lblObjectTypesComputers.TabIndex = 2;
            this.lblObjectTypesComputers.Text = "Machines";
            this.lblObjectTypesComputers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypesComputers
            // 
            this.picObjectTypesComputers.BackgroundImage = global::Scheduling.AppResources.ActiveDirectoryComputer16;
            this.picObjectTypesComputers.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypesComputers.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypesComputers.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypesComputers.Name = "picObjectTypesComputers";
            this.picObjectTypesComputers.Size = new System.Drawing.Size(20, 18);
            this.picObjectTypesComputers.TabIndex = 1;
            this.picObjectTypesComputers.TabStop = false;
            // 
            // chkObjectTypesComputer
            // 
            this.chkObjectTypesComputer.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypesComputer.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypesComputer.Name = "chkObjectTypesComputer";
            this.chkObjectTypesComputer.Size = new System.Drawing.Size(20, 18);
            this.chkObjectTypesComputer.TabIndex = 0;
            // 
            // pnlObjectTypesGroups
            // 
            this.pnlObjectTypesGroups.Controls.Add(this.lblObjectTypesGroups);
            this.pnlObjectTypesGroups.Controls.Add(this.picObjectTypesGroups);
            this.pnlObjectTypesGroups.Controls.Add(this.chkObjectTypesGroups);
            this.pnlObjectTypesGroups.Location = new System.Drawing.Point(3, 51);
            this.pnlObjectTypesGroups.Name = "pnlObjectTypesGroups";
            this.pnlObjectTypesGroups.Size = new System.Drawing.Size(120, 18);
            this.pnlObjectTypesGroups.TabIndex = 4;
            // 
            // lblObjectTypesGroups
            // 
            this.lblObjectTypesGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypesGroups.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypesGroups.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypesGroups.Name = "lblObjectTypesGroups";
            this.lblObjectTypesGroups.Size = new System.Drawing.Size(80, 18);
            this.lblObjectTypesGroups.TabIndex = 2;
            this.lblObjectTypesGroups.Text = "Groups";
            this.lblObjectTypesGroups.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypesGroups
            // 
            this.picObjectTypesGroups.BackgroundImage = global::Scheduling.AppResources.ActiveDirectoryGroup16;
            this.picObjectTypesGroups.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypesGroups.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypesGroups.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypesGroups.Name = "picObjectTypesGroups";
            this.picObjectTypesGroups.Size = new System.Drawing.Size(20, 18);
            this.picObjectTypesGroups.TabIndex = 1;
            this.picObjectTypesGroups.TabStop = false;
            // 
            // chkObjectTypesGroups
            // 
            this.chkObjectTypesGroups.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypesGroups.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypesGroups.Name = "chkObjectTypesGroups";
            this.chkObjectTypesGroups.Size = new System.Drawing.Size(20, 18);
            this.chkObjectTypesGroups.TabIndex = 0;
            // 
            // pnlObjectTypeContainer
            // 
            this.pnlObjectTypeContainer.Controls.Add(this.lblObjectTypeContainer);
            this.pnlObjectTypeContainer.Controls.Add(this.picObjectTypeContainer);
            this.pnlObjectTypeContainer.Controls.Add(this.chkObjectTypeContainer);
            this.pnlObjectTypeContainer.Location = new System.Drawing.Point(3, 75);
            this.pnlObjectTypeContainer.Name = "pnlObjectTypeContainer";
            this.pnlObjectTypeContainer.Size = new System.Drawing.Size(120, 18);
            this.pnlObjectTypeContainer.TabIndex = 6;
            // 
            // lblObjectTypeContainer
            // 
            this.lblObjectTypeContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypeContainer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypeContainer.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypeContainer.Name = "lblObjectTypeContainer";
            this.lblObjectTypeContainer.Size = new System.Drawing.Size(80, 18);
            this.lblObjectTypeContainer.TabIndex = 2;
            this.lblObjectTypeContainer.Text = "Containers";
            this.lblObjectTypeContainer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypeContainer
            // 
            this.picObjectTypeContainer.BackgroundImage = global::Scheduling.AppResources.ActiveDirectoryContainer16;
            this.picObjectTypeContainer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypeContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypeContainer.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypeContainer.Name = "picObjectTypeContainer";
            this.picObjectTypeContainer.Size = new System.Drawing.Size(20, 18);
            this.picObjectTypeContainer.TabIndex = 1;
            this.picObjectTypeContainer.TabStop = false;
            // 
            // chkObjectTypeContainer
            // 
            this.chkObjectTypeContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypeContainer.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypeContainer.Name = "chkObjectTypeContainer";
            this.chkObjectTypeContainer.Size = new System.Drawing.Size(20, 18);
            this.chkObjectTypeContainer.TabIndex = 0;
            // 
            // pnlObjectTypesOU
            // 
            this.pnlObjectTypesOU.Controls.Add(this.lblObjectTypesOUs);
            this.pnlObjectTypesOU.Controls.Add(this.picObjectTypesOU);
            this.pnlObjectTypesOU.Controls.Add(this.chkObjectTypesOU);
            this.pnlObjectTypesOU.Location = new System.Drawing.Point(3, 99);
            this.pnlObjectTypesOU.Name = "pnlObjectTypesOU";
            this.pnlObjectTypesOU.Size = new System.Drawing.Size(120, 18);
            this.pnlObjectTypesOU.TabIndex = 7;
            // 
            // lblObjectTypesOUs
            // 
            this.lblObjectTypesOUs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypesOUs.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypesOUs.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypesOUs.Name = "lblObjectTypesOUs";
            this.lblObjectTypesOUs.Size = new System.Drawing.Size(80, 18);
            this.lblObjectTypesOUs.TabIndex = 2;
            this.lblObjectTypesOUs.Text = "OUs";
            this.lblObjectTypesOUs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypesOU
            // 
            this.picObjectTypesOU.BackgroundImage = global::Scheduling.AppResources.ActiveDirectoryOrganizationalUnit16;
            this.picObjectTypesOU.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypesOU.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypesOU.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypesOU.Name = "picObjectTypesOU";
            this.picObjectTypesOU.Size = new System.Drawing.Size(20, 18);
            this.picObjectTypesOU.TabIndex = 1;
            this.picObjectTypesOU.TabStop = false;
            // 
            // chkObjectTypesOU
            // 
            this.chkObjectTypesOU.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypesOU.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypesOU.Name = "chkObjectTypesOU";
            this.chkObjectTypesOU.Size = new System.Drawing.Size(20, 18);
            this.chkObjectTypesOU.TabIndex = 0;
            // 
            // pnlObjectTypesOthers
            // 
            this.pnlObjectTypesOthers.Controls.Add(this.lblObjectTypesOthers);
            this.pnlObjectTypesOthers.Controls.Add(this.picObjectTypesOthers);
            this.pnlObjectTypesOthers.Controls.Add(this.chkObjectTypesOthers);
            this.pnlObjectTypesOthers.Location = new System.Drawing.Point(3, 123);
            this.pnlObjectTypesOthers.Name = "pnlObjectTypesOthers";
            this.pnlObjectTypesOthers.Size = new System.Drawing.Size(120, 20);
            this.pnlObjectTypesOthers.TabIndex = 8;
            // 
            // lblObjectTypesOthers
            // 
            this.lblObjectTypesOthers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblObjectTypesOthers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblObjectTypesOthers.Location = new System.Drawing.Point(40, 0);
            this.lblObjectTypesOthers.Name = "lblObjectTypesOthers";
            this.lblObjectTypesOthers.Size = new System.Drawing.Size(80, 20);
            this.lblObjectTypesOthers.TabIndex = 2;
            this.lblObjectTypesOthers.Text = "Other Types";
            this.lblObjectTypesOthers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picObjectTypesOthers
            // 
            this.picObjectTypesOthers.BackgroundImage = global::Scheduling.AppResources.ADObjects2_16;
            this.picObjectTypesOthers.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picObjectTypesOthers.Dock = System.Windows.Forms.DockStyle.Left;
            this.picObjectTypesOthers.Location = new System.Drawing.Point(20, 0);
            this.picObjectTypesOthers.Name = "picObjectTypesOthers";
            this.picObjectTypesOthers.Size = new System.Drawing.Size(20, 20);
            this.picObjectTypesOthers.TabIndex = 1;
            this.picObjectTypesOthers.TabStop = false;
            // 
            // chkObjectTypesOthers
            // 
            this.chkObjectTypesOthers.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkObjectTypesOthers.Location = new System.Drawing.Point(0, 0);
            this.chkObjectTypesOthers.Name = "chkObjectTypesOthers";
            this.chkObjectTypesOthers.Size = new System.Drawing.Size(20, 20);
            this.chkObjectTypesOthers.TabIndex = 0;
            // 
            // ucObjectTypesSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBKG);
            this.Name = "ucObjectTypesSelection";
            this.Size = new System.Drawing.Size(166, 191);
            this.pnlBKG.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnlObjectTypeUsers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypeUser)).EndInit();
            this.pnlObjectTypesComputers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesComputers)).EndInit();
            this.pnlObjectTypesGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesGroups)).EndInit();
            this.pnlObjectTypeContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypeContainer)).EndInit();
            this.pnlObjectTypesOU.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesOU)).EndInit();
            this.pnlObjectTypesOthers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picObjectTypesOthers)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlBKG;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel pnlObjectTypeUsers;
        private System.Windows.Forms.Label lblObjectTypesUsers;
        private System.Windows.Forms.PictureBox picObjectTypeUser;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypeUsers;
        private System.Windows.Forms.Panel pnlObjectTypesComputers;
        private System.Windows.Forms.Label lblObjectTypesComputers;
        private System.Windows.Forms.PictureBox picObjectTypesComputers;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypesComputer;
        private System.Windows.Forms.Panel pnlObjectTypesGroups;
        private System.Windows.Forms.Label lblObjectTypesGroups;
        private System.Windows.Forms.PictureBox picObjectTypesGroups;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypesGroups;
        private System.Windows.Forms.Panel pnlObjectTypeContainer;
        private System.Windows.Forms.Label lblObjectTypeContainer;
        private System.Windows.Forms.PictureBox picObjectTypeContainer;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypeContainer;
        private System.Windows.Forms.Panel pnlObjectTypesOU;
        private System.Windows.Forms.Label lblObjectTypesOUs;
        private System.Windows.Forms.PictureBox picObjectTypesOU;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypesOU;
        private System.Windows.Forms.Panel pnlObjectTypesOthers;
        private System.Windows.Forms.Label lblObjectTypesOthers;
        private System.Windows.Forms.PictureBox picObjectTypesOthers;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkObjectTypesOthers;
    }
}
