using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace ZalriVio.MultiDomainSupport
{
    public class ucManageADDomains : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private DevComponents.DotNetBar.ButtonX btnTestConnection;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private DevComponents.DotNetBar.ButtonX btnAddDomain;
        private System.Windows.Forms.DataGridView dgvDomains;
        private System.Windows.Forms.DataGridViewTextBoxColumn DomainName;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserNameDGCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn CredentialKeyGridColumn;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;

        private bool bIsDirtyValue;
        private paConsole.UI.Dialogs.DirtyManager m_oDirtyManager;

        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private System.ComponentModel.BindingList<CalnoRix.DS.ADConnection> m_oSource = new System.ComponentModel.BindingList<CalnoRix.DS.ADConnection>();

        public ucManageADDomains()
        {
            InitializeComponent();
        }

        #region Properties
        public bool bIsDirty
        {
            get { return bIsDirtyValue; }
            private set
            {
                if (m_oDirtyManager != null)
                    m_oDirtyManager.SetIsDirty(value);

                bIsDirtyValue = value;
            }
        }
        #endregion

        #region Public Methods
        public void Init(paConsole.UI.Dialogs.DirtyManager oDirtyManager)
        {
            dgvDomains.AutoGenerateColumns = false;
            LoadConnections();
            UpdateButtonStates();

            m_oDirtyManager = oDirtyManager;
        }
        #endregion

        #region Events and Handlers

        /// <summary>
        /// Loads the connections from the cache
        /// </summary>
        private void LoadConnections()
        {
            foreach (var domain in CalnoRix.DS.Cache.dsCache.Domains.GetADConnections())
            {
                m_oSource.Add(domain);
            }

            dgvDomains.DataSource = m_oSource;
        }

        /// <summary>
        /// Adds a new connections and updates the display if required
        /// </summary>
        private void btnAddDomain_Click(object sender, System.EventArgs e)
        {
            using (var frm = new frmAddNewADConnection())
            {
                frm.Init();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    var newAd = frm.GetADConnection();
                    if (newAd != null)
                    {
                        m_oSource.Add(newAd);
                        bIsDirty = true;
                    }
                }
            }
        }

        private void btnChange_Click(object sender, System.EventArgs e)
        {
            EditConnection();
        }


        private void UpdateButtonStates()
        {
            int iCount = dgvDomains.SelectedRows.Count;
            bool isSingleSelected = iCount == 1;

            btnChange.Enabled = isSingleSelected;
            btnTestConnection.Enabled = isSingleSelected;
            btnRemove.Enabled = iCount > 0;
        }

        /// <summary>
        /// Calls the dialog for editing the connection settings
        /// </summary>
        private void EditConnection()
        {
            var oAD = GetSelectedConnection();
            if (oAD == null)
                return;

            var sFqdn = oAD.FQDN;

            using (var frm = new frmChangeDomainSettings())
            {
                frm.Init(sFqdn);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    frm.GetADConnection().NotifyOnChanges();
                    bIsDirty = true; 
                }
            }
        }

        private void dgvDomains_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Removes the select connections
        /// </summary>
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedConnections();
        }

        /// <summary>
        /// Removes the selected connection from cache and refreshes the display
        /// </summary>
        private void RemoveSelectedConnections()
        {
            try
            {
                var selected = GetSelectedConnections();
                foreach (var oAD in selected)
                {
                    // -- Remove connection from cache --
                    var sFqdn = oAD.FQDN;
                    if (!string.IsNullOrEmpty(sFqdn))
                    {
                        CalnoRix.DS.Cache.dsCache.Domains.RemoveADConnection(sFqdn);
                    }

                    m_oSource.Remove(oAD); 
                    bIsDirty = true;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(string.Format("An error occurred while deleting domain connection settings.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(ex)), "AD Connections", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void TestADConnectionTool(object sender, System.EventArgs e)
        {
            try
            {
                TestConnection();
                DevComponents.DotNetBar.MessageBoxEx.Show("Connection successful", "Test Connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Connection test failed.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(ex)), "Test Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void TestConnection()
        {
            try
            {
                var oAD = GetSelectedConnection();
                if (oAD == null)
                    return;
                
                CalnoRix.Security.CredentialsCache.ValidateNow(oAD.FQDN);
                string sFQDN = oAD.FQDN;
                CalnoRix.DS.Cache.dsCache.Domains.GetDomain(sFQDN).oDE.RefreshCache();
            }
            catch (CalnoRix.DS.Cache.DomainNotFoundException ex)
            {
                throw new ZalriVioDomainNotFoundException(ex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the selected connection, or null if not valid
        /// </summary>
        private CalnoRix.DS.ADConnection GetSelectedConnection()
        {
            if (dgvDomains.SelectedRows.Count != 1)
                return null;

            return dgvDomains.SelectedRows[0].DataBoundItem as CalnoRix.DS.ADConnection;
        }

        /// <summary>
        /// Returns the selected connections
        /// </summary>
        private System.Collections.Generic.List<CalnoRix.DS.ADConnection> GetSelectedConnections()
        {
            var result = new System.Collections.Generic.List<CalnoRix.DS.ADConnection>();

            try
            {
                foreach (DataGridViewRow row in dgvDomains.SelectedRows)
                {
                    if (row.DataBoundItem is CalnoRix.DS.ADConnection connection)
                    {
                        result.Add(connection);
                    }
                }
            }
            catch
            {
                // Ignore invalid states or exceptions
            }

            return result;
        }

        private void dgvDomains_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            EditConnection();
        }


        private void dgvDomains_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            int iCount = dgvDomains.SelectedRows.Count;

            if (iCount == 0)
                return;

            // Handle delete key if any rows are selected
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                e.Handled = true;
                RemoveSelectedConnections();
                return;
            }

            // Handle Enter key if exactly one row is selected
            if (iCount == 1 && e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.Handled = true;
                EditConnection();
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnAddDomain = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnTestConnection = new DevComponents.DotNetBar.ButtonX();
            this.dgvDomains = new System.Windows.Forms.DataGridView();
            this.DomainName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserNameDGCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CredentialKeyGridColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDomains)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.dgvDomains);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(821, 536);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(821, 86);
            this.pnlTop.TabIndex = 15;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.ucLabelHeader1.Description = "Machines from the following domains can be managed using ZalriVio (your current" +
    " Active Directory domain is omitted by default).";
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Manage Active Directory Connections";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(819, 84);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddDomain, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnTestConnection, 3, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(16, 92);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(788, 30);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // btnAddDomain
            // 
            this.btnAddDomain.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddDomain.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAddDomain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddDomain.FocusCuesEnabled = false;
            this.btnAddDomain.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddDomain.Location = new System.Drawing.Point(6, 6);
            this.btnAddDomain.Name = "btnAddDomain";
            this.btnAddDomain.Size = new System.Drawing.Size(189, 18);
            this.btnAddDomain.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddDomain.TabIndex = 0;
            this.btnAddDomain.Text = "&Add Domain...";
            this.btnAddDomain.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddDomain.TextColor = System.Drawing.Color.Black;
            this.btnAddDomain.Click += new System.EventHandler(this.btnAddDomain_Click);
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.FocusCuesEnabled = false;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(201, 6);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(189, 18);
            this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit...";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.FocusCuesEnabled = false;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(396, 6);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(189, 18);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnTestConnection.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnTestConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTestConnection.FocusCuesEnabled = false;
            this.btnTestConnection.Image = global::paConsole.UI.Properties.Resources.ok_16;
            this.btnTestConnection.Location = new System.Drawing.Point(591, 6);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new System.Drawing.Size(191, 18);
            this.btnTestConnection.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnTestConnection.TabIndex = 2;
            this.btnTestConnection.Text = "&Test Connection";
            this.btnTestConnection.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnTestConnection.TextColor = System.Drawing.Color.Black;
            this.btnTestConnection.Click += new System.EventHandler(this.TestADConnectionTool);
            // 
            // dgvDomains
            // 
            this.dgvDomains.AllowUserToAddRows = false;
            this.dgvDomains.AllowUserToDeleteRows = false;
            this.dgvDomains.AllowUserToResizeColumns = false;
            this.dgvDomains.AllowUserToResizeRows = false;
            this.dgvDomains.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvDomains.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDomains.BackgroundColor = System.Drawing.Color.White;
            this.dgvDomains.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDomains.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DomainName,
            this.UserNameDGCol,
            this.CredentialKeyGridColumn});
            this.dgvDomains.GridColor = System.Drawing.Color.White;
            this.dgvDomains.Location = new System.Drawing.Point(16, 128);
            this.dgvDomains.Name = "dgvDomains";
            this.dgvDomains.ReadOnly = true;
            this.dgvDomains.RowHeadersVisible = false;
            this.dgvDomains.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDomains.Size = new System.Drawing.Size(788, 390);
            this.dgvDomains.TabIndex = 1;
            this.dgvDomains.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDomains_CellDoubleClick);
            this.dgvDomains.SelectionChanged += new System.EventHandler(this.dgvDomains_SelectionChanged);
            this.dgvDomains.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvDomains_KeyDown);
            // 
            // DomainName
            // 
            this.DomainName.DataPropertyName = "FQDN";
            this.DomainName.HeaderText = "Domain";
            this.DomainName.Name = "FQDN";
            this.DomainName.ReadOnly = true;
            // 
            // UserNameDGCol
            // 
            this.UserNameDGCol.DataPropertyName = "FriendlyName";
            this.UserNameDGCol.HeaderText = "Credentials";
            this.UserNameDGCol.Name = "FriendlyName";
            this.UserNameDGCol.ReadOnly = true;
            // 
            // CredentialKeyGridColumn
            // 
            this.CredentialKeyGridColumn.DataPropertyName = "CredentialKey";
            this.CredentialKeyGridColumn.HeaderText = "";
            this.CredentialKeyGridColumn.Name = "CredentialKey";
            this.CredentialKeyGridColumn.ReadOnly = true;
            this.CredentialKeyGridColumn.Visible = false;
            // 
            // ucManageADDomains
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucManageADDomains";
            this.Size = new System.Drawing.Size(821, 536);
            this.panelEx1.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDomains)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
