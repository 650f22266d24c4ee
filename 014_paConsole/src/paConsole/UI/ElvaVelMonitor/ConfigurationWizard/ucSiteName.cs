/*
 * A wizard page that collects a new cluster site's name and description, checks the name, and
 * hands the resulting site model to the cluster manager. Init must run first: it stores the
 * manager, gets a name-checking helper from it, and creates a site with a fresh GUID id.
 * ValidateUC trims the name and rejects an empty or existing name by showing an error icon and
 * returning null. Save then copies both text boxes into the site and passes it to the manager.
 * Both text boxes strip the literal two-character sequence backslash-r as it is typed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using paConsole.UI.Dialogs.GalriRa;
using paConsole.UI.ElvaVelMonitor.ConfigurationWizard;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System.Threading.Tasks;

namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public class ucSiteName : UserControl
    {
        private ClusterSiteModel m_Site;
        private bool m_bIgnoreEvents;

        private ICUClusterSiteNameUIBLLHelper m_bllHelper;

        private IZalriVioClusterManager m_clusterManager;

        private IContainer components;
        private PanelEx panelEx1;
        private ErrorProvider errorProvider;
        private Panel pnlTop;
        private StyleManagerAmbient styleManagerAmbient1;
        private ucLabelHeader ucLabelHeader1;
        private TextBoxX txbxDesc;
        private TextBoxX txbxName;
        private LabelX lblDesc;
        private LabelX lblName;

        public ucSiteName()
        {
            InitializeComponent();
            this.errorProvider.SetIconPadding(this.txbxName, 10);

            this.txbxName.TextChanged += new EventHandler(txbxName_TextChanged);
            this.txbxDesc.TextChanged += new EventHandler(txbxDesc_TextChanged);
        }

        /// <summary>
        /// Hacking Microsoft's .NET class to show Icon with Error
        /// even if the parent control does not have focus
        /// </summary>
        public static void ReportError(ErrorProvider provider, Control control, string text)
        {
            provider.SetError(control, text);
            // Reads the provider's non-public items table by reflection, keyed by control, so this
            // depends on private field names of the framework class.
            object b = ((Hashtable)typeof(ErrorProvider).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(provider))[control];
            FieldInfo info = b.GetType().GetField("blinkPhase", BindingFlags.Instance | BindingFlags.NonPublic);
            // A private blinkPhase above 4 is lowered to 4; values of 4 or less are left as they
            // are.
            if ((int)info.GetValue(b) > 4)
            {
                info.SetValue(b, 4);
            }
        }
        public void SetFocus()
        {
            txbxName.Select();
        }


        private void txbxDesc_TextChanged(object sender, EventArgs e)
        {
            // The verbatim string is a backslash followed by r, not a carriage return, so typing
            // a\rb leaves ab.
            bool containsParamChar = txbxDesc.Text.Contains(@"\r");

            if (containsParamChar)
            {
                // Setting Text raises TextChanged again; that second pass finds no match, so the
                // handler does not loop.
                txbxDesc.Text = txbxDesc.Text.Replace(@"\r", string.Empty);
            }

            if (containsParamChar)
            {
                // Move Carat to the end of the text
                txbxDesc.SelectionStart = txbxDesc.Text.Length; 
                txbxDesc.SelectionLength = 0;
            }
        }

        private void txbxName_TextChanged(object sender, EventArgs e)
        {
            bool containsParamChar = txbxName.Text.Contains(@"\r");

            if (containsParamChar)
            {
                txbxName.Text = txbxName.Text.Replace(@"\r", string.Empty);
            }

            if (containsParamChar)
            {
                // Move Carat to the end of the text
                txbxName.SelectionStart = txbxName.Text.Length; 
                txbxName.SelectionLength = 0;
            }
        }

        public void Init(IZalriVioClusterManager clusterManager)
        {
            // Only the first call takes effect, because the flag is set here and never cleared;
            // later calls keep the first manager and site.
            if (!m_bIgnoreEvents)
            {
                m_clusterManager = clusterManager;
                // The as cast gives null when the returned controller does not implement the
                // helper interface.
                m_bllHelper = clusterManager.GetControllerForUserControl(eControllerFactoryTypes.FACTORY_CREATE_SITE_UC) as ICUClusterSiteNameUIBLLHelper;
                this.Site = new ClusterSiteModel(Guid.NewGuid().ToString(),null,null,false);
                m_bIgnoreEvents = true;
            }
        }

        public string ValidateUC()
        {
            string name = this.txbxName.Text.Trim();
            // Writing the trimmed value back means Save, which reads the box directly, stores the
            // trimmed name.
            this.txbxName.Text = name;

            if (name.Length == 0)
            {
                ReportError(this.errorProvider, this.txbxName, "Site name cannot be left empty!");
                this.txbxName.Focus();
                this.txbxName.Select(this.txbxName.Text.Length, 0);
               return null;
            }

            // Uses the helper obtained in Init, so Init must have run before validation.
            if (m_bllHelper.DoesSiteNameExists(name))
            {
                ReportError(this.errorProvider, this.txbxName, "A Site with that name already exist!");
                this.txbxName.Focus();
                this.txbxName.Select(this.txbxName.Text.Length, 0);
                return null;
            }

            // Setting an empty string clears the error icon left by an earlier failed check.
            this.errorProvider.SetError(this.txbxName, "");

            return this.txbxName.Text;
        }

        public async Task Save()
        {
            // Save does no checks of its own, so ValidateUC should succeed before it is called.
            Site = Site.WithName(txbxName.Text).WithDescription(txbxDesc.Text);
            await m_clusterManager.SetNewSite(Site);
        }

        #region properties
        /// <summary>
        /// The setter is private, so only Init and Save replace the site.
        /// </summary>
        public ClusterSiteModel Site
        {
            get => this.m_Site;
            private set => this.m_Site= value;
        }
        #endregion //properties

        /// <summary>
        /// components owns the error provider and the style manager, so disposing it releases both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelEx1 = new PanelEx();
            this.lblDesc = new LabelX();
            this.lblName = new LabelX();
            this.txbxDesc = new TextBoxX();
            this.txbxName = new TextBoxX();
            this.pnlTop = new Panel();
            this.ucLabelHeader1 = new ucLabelHeader();
            this.errorProvider = new ErrorProvider(this.components);
            this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = (eDotNetBarStyle)9;
            this.panelEx1.Controls.Add(this.lblDesc);
            this.panelEx1.Controls.Add(this.lblName);
            this.panelEx1.Controls.Add(this.txbxDesc);
            this.panelEx1.Controls.Add(this.txbxName);
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.DisabledBackColor = Color.Empty;
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(819, 493);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = Color.White;
            this.panelEx1.Style.BackColor2.Color = Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = (eColorSchemePart)53;
            this.panelEx1.Style.ForeColor.ColorSchemePart = (eColorSchemePart)54;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // lblDesc
            // 
            this.lblDesc.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblDesc.Font = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.lblDesc.Location = new Point(21, 161);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new Size(164, 23);
            this.lblDesc.TabIndex = 300;
            this.lblDesc.Text = "Site Description:";
            // 
            // lblName
            // 
            this.lblName.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblName.Font = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.lblName.Location = new Point(21, 114);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(164, 23);
            this.lblName.TabIndex = 200;
            this.lblName.Text = "Site Name:";
            // 
            // txbxDesc
            // 
            this.txbxDesc.BackColor = Color.White;
            this.txbxDesc.Border.Class = "TextBoxBorder";
            this.txbxDesc.Border.CornerType = eCornerType.Square;
            this.txbxDesc.DisabledBackColor = Color.White;
            this.txbxDesc.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.txbxDesc.ForeColor = Color.Black;
            this.txbxDesc.Location = new Point(187, 161);
            this.txbxDesc.MaxLength = 500;
            this.txbxDesc.Name = "txbxDesc";
            this.txbxDesc.PreventEnterBeep = true;
            this.txbxDesc.Size = new Size(341, 28);
            this.txbxDesc.TabIndex = 1;
            // 
            // txbxName
            // 
            this.txbxName.BackColor = Color.White;
            this.txbxName.Border.Class = "TextBoxBorder";
            this.txbxName.Border.CornerType = eCornerType.Square;
            this.txbxName.DisabledBackColor = Color.White;
            this.txbxName.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.txbxName.ForeColor = Color.Black;
            this.txbxName.Location = new Point(187, 114);
            this.txbxName.MaxLength = 100;
            this.txbxName.Name = "txbxName";
            this.txbxName.PreventEnterBeep = true;
            this.txbxName.Size = new Size(341, 28);
            this.txbxName.TabIndex = 0;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.FromArgb(51, 71, 91);
            this.pnlTop.BackgroundImageLayout = ImageLayout.Center;
            this.pnlTop.BorderStyle = BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, eAmbientSettings.None);
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(819, 88);
            this.pnlTop.TabIndex = 19;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.BackColor = Color.FromArgb(51, 71, 91);
            this.ucLabelHeader1.Description = "Configure the properties of the new Site.";
            this.ucLabelHeader1.DividerColor = Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = DockStyle.Fill;
            this.ucLabelHeader1.Header = "New Site Configuration";
            this.ucLabelHeader1.Location = new Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new Size(817, 86);
            this.ucLabelHeader1.TabIndex = 100;
            this.ucLabelHeader1.TabStop = false;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ucSiteName
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucSiteName";
            this.Size = new Size(819, 493);
            this.panelEx1.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            ((ISupportInitialize)this.errorProvider).EndInit();
            this.ResumeLayout(false);
        }
    }
}
