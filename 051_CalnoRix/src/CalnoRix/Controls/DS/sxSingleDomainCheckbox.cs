/*
 * Shows one domain as a checkbox beside a label that holds the domain's name, and reports user
 * interaction through one event. The domain comes from the constructor, from the domain cache, or
 * from the sDomainName setter. A checkbox change and a label click both raise the same event with
 * the label text and the current checked state, and a label click does not toggle the box.
 */
using System;
using System.Windows.Forms;

using CalnoRix.DS;
using CalnoRix.DS.Cache;

namespace CalnoRix.Controls.DS
{
    public class sxSingleDomainCheckbox : Panel
    {
        /// <summary>
        /// Receives the label text, not sDomainName, so an unfilled label sends its designer
        /// placeholder.
        /// </summary>
        public delegate void SingleDomainCheckBoxCheckedChanged(string sDomainName, bool bChecked);

        #region vars

        private DevComponents.DotNetBar.Controls.CheckBoxX chkDomain;
        private DevComponents.DotNetBar.LabelX lblDomain;

        private dsDomain dsDom;
        public event SingleDomainCheckBoxCheckedChanged evntSingleDomainCheckBoxCheckedChanged;

        #endregion

        #region constructors

        /// <summary>
        /// Add Domain Checkbox
        /// </summary>
        /// <param name="oDom">dsDomain object</param>
        /// <param name="bChecked">Initial value for checkbox</param>
        public sxSingleDomainCheckbox(dsDomain oDom, bool bChecked)
            : base()
        {
            // The domain is stored before InitializeComponent, but the label is filled only
            // afterwards, because RefreshDomainLabel writes to lblDomain, which exists only once
            // InitializeComponent has run.
            dsDom = oDom;
            InitializeComponent();
            // This can fire CheckedChanged, but no subscriber can be attached inside the
            // constructor, so no event goes out for the initial value.
            chkDomain.Checked = bChecked;
            RefreshDomainLabel();
        }

        /// <summary>
        /// Add Domain Checkbox
        /// </summary>
        public sxSingleDomainCheckbox()
            : base()
        {
            // An ADConnectionMissingException is swallowed, and when GetFirstDomain throws it,
            // InitializeComponent is skipped as well.
            try
            {
                this.dsDom = dsCache.Domains.GetFirstDomain();

                InitializeComponent();
                RefreshDomainLabel();
            }
            catch (ADConnectionMissingException)
            { }
        }

        #endregion

        #region methods

        private void RefreshDomainLabel()
        {
            // With no domain, the label keeps its previous text.
            if (dsDom != null)
            {
                lblDomain.Text = dsDom.DomainName;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Current Checkbox Value
        /// </summary>
        public bool bChecked
        {
            get
            {
                return chkDomain.Checked;
            }
            set
            {
                chkDomain.Checked = value;
            }
        }

        /// <summary>
        /// Corressponding Domain Name
        /// </summary>
        public string sDomainName
        {
            get
            {
                if (dsDom != null)
                {
                    if (dsDom.DomainName != null)
                    {
                        return dsDom.DomainName;
                    }
                }
                // An empty string covers both a missing domain and a domain without a name.
                return String.Empty;
            }
            set
            {
                // If GetDomain yields null, dsDom becomes null while the label still shows the
                // previous name, since RefreshDomainLabel skips null.
                this.dsDom = dsCache.Domains.GetDomain(value);
                RefreshDomainLabel();
            }
        }

        #endregion

        #region initiailizations

        private void InitializeComponent()
        {
            this.chkDomain = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblDomain = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // chkDomain
            // 
            this.chkDomain.Dock = DockStyle.Left;
            this.chkDomain.Location = new System.Drawing.Point(0, 0);
            this.chkDomain.Name = "chkDomain";
            this.chkDomain.Size = new System.Drawing.Size(24, 24);
            this.chkDomain.TabIndex = 0;
            this.chkDomain.CheckedChanged += new EventHandler(chkDomain_CheckedChanged);
            // 
            // lblDomain
            // 
            this.lblDomain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDomain.Image = global::Scheduling.AppResources.ActiveDirectoryDomain16;
            this.lblDomain.Location = new System.Drawing.Point(24, 0);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(96, 24);
            this.lblDomain.TabIndex = 0;
            this.lblDomain.Text = "labelX1";
            this.lblDomain.Click += new EventHandler(lblDomain_Click);
            // 
            // SingleDomainCheckbox
            // 
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.chkDomain);
            this.Size = new System.Drawing.Size(120, 24);
            this.ResumeLayout(false);

        }

        public dsDomain oDom
        {
            get
            {
                return dsDom;
            }
        }

        #endregion

        #region events

        void chkDomain_CheckedChanged(object sender, EventArgs e)
        {
            if (evntSingleDomainCheckBoxCheckedChanged != null)
            {
                evntSingleDomainCheckBoxCheckedChanged(lblDomain.Text, chkDomain.Checked);
            }
        }

        private void lblDomain_Click(object sender, EventArgs e)
        {
            if (evntSingleDomainCheckBoxCheckedChanged != null)
            {
                evntSingleDomainCheckBoxCheckedChanged(lblDomain.Text, chkDomain.Checked);
            }
        }

        #endregion

    }

}
