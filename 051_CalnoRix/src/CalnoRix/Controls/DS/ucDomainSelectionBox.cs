/*
 * Builds a scrollable list of domain checkboxes, one for each trusted domain returned by the
 * cache, and reports which domains are checked. InitDomains must run before the selection members,
 * since the checkbox array is created only there. Each child checkbox event is relayed through one
 * event that also carries the name and state of the previously relayed change, kept in two fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalnoRix.DS;
using CalnoRix.DS.Cache;

namespace CalnoRix.Controls.DS
{
    /// <summary>
    /// Domain Selection Box
    /// </summary>
    ///
    /// <remarks>Creates and Manages a Group Of CheckBoxes For Selecting Domains</remarks>
    /// 
    /// 
    public class ucDomainSelectionBox : UserControl
    {

        #region vars

        /// <summary>
        /// The last two parameters repeat the first two from the previous raise, and before any
        /// raise they are an empty string and false.
        /// </summary>
        public delegate void DomainCheckBoxCheckedChanged(string sNewDomainName, bool bNewChecked, string sLastDomainName, bool bLastChecked);

        public event DomainCheckBoxCheckedChanged evntDomainCheckBoxCheckedChanged;

        /// <summary>
        /// Updated, together with sLastDomainName, only after a relayed event has reached a
        /// subscriber.
        /// </summary>
        private bool bLastChecked = false;
        private sxSingleDomainCheckbox[] arrDomainCheckboxes;
        private System.ComponentModel.IContainer components = null;



        private DevComponents.DotNetBar.PanelEx pnlBKG;
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Replaced by each InitDomains call, even by a null result, and read by arrDomains.
        /// </summary>
        Dictionary<string, dsDomain> m_dicAllDomains = new Dictionary<string, dsDomain>();
        string sLastDomainName = string.Empty;
        
        #endregion

        #region constructors

        /// <summary>
        /// Initialize Domain Selection Box
        /// </summary>
        public ucDomainSelectionBox()
        {
            InitializeComponent();
        }

        #endregion

        #region events

        public void InitDomains(bool bSelectAll)
        {
            try
            {
                this.m_dicAllDomains = dsCache.Domains.EnumTrustedDomains();
                if (this.m_dicAllDomains == null)
                {
                    // The field has already been overwritten with null here, while the earlier
                    // checkboxes stay in place.
                    return;
                }
                // The array and the panel are rebuilt in the dictionary's enumeration order, and
                // every new box starts with the bSelectAll state.
                arrDomainCheckboxes = new sxSingleDomainCheckbox[m_dicAllDomains.Count];
                flowLayoutPanel1.Controls.Clear();

                int i = 0;
                foreach (dsDomain oDom in m_dicAllDomains.Values)
                {
                    arrDomainCheckboxes[i] = new sxSingleDomainCheckbox(oDom, bSelectAll);
                    arrDomainCheckboxes[i].evntSingleDomainCheckBoxCheckedChanged += new sxSingleDomainCheckbox.SingleDomainCheckBoxCheckedChanged(ucDomainSelectionBox_evntSingleDomainCheckBoxCheckedChanged);
                    flowLayoutPanel1.Controls.Add(arrDomainCheckboxes[i]);
                    i++;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception("An error occurred while initizling DomainSelectionBox.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Checks each box whose name matches when both sides are lower-cased, never unchecks the
        /// others, and swallows any exception, such as one from a null name or an array not yet
        /// built.
        /// </summary>
        public void SelectDomain(string sDomain)
        {
            try
            {
                foreach (sxSingleDomainCheckbox ssdcb_Curr in arrDomainCheckboxes)
                {
                    if (sDomain.ToLower() == ssdcb_Curr.sDomainName.ToLower())
                    {
                        ssdcb_Curr.bChecked = true;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Array Of Checked Domains
        /// </summary>
        public dsDomain[] arrCheckedDomains
        {
            get
            {
                // The result grows by one slot for each checked box and keeps checkbox order; with
                // three boxes where the first and third are checked, it ends with those two
                // domains at indices 0 and 1.
                dsDomain[] arrReturn = new dsDomain[0];
                int i = 0;
                foreach (sxSingleDomainCheckbox ssdcb_Curr in arrDomainCheckboxes)
                {
                    if (ssdcb_Curr.bChecked)
                    {
                        Array.Resize<dsDomain>(ref arrReturn, i + 1);
                        arrReturn[i] = ssdcb_Curr.oDom;
                        i++;
                    }
                }
                return arrReturn;
            }
        }

        /// <summary>
        /// Array Of UnChecked Domains
        /// </summary>
        public dsDomain[] arrUnChckedDomains
        {
            get
            {
                // Grows the result the same way as arrCheckedDomains but collects the unchecked
                // boxes.
                dsDomain[] arrReturn = new dsDomain[0];
                int i = 0;
                foreach (sxSingleDomainCheckbox ssdcb_Curr in arrDomainCheckboxes)
                {
                    if (!ssdcb_Curr.bChecked)
                    {
                        Array.Resize<dsDomain>(ref arrReturn, i + 1);
                        arrReturn[i] = ssdcb_Curr.oDom;
                        i++;
                    }
                }
                return arrReturn;
            }
        }

        public dsDomain[] arrDomains
        {
            get
            {
                // Copies the dictionary values in enumeration order, which is the order
                // InitDomains used to build the boxes.
                dsDomain[] arrReturn = new dsDomain[m_dicAllDomains.Count];
                int i = 0;
                foreach (dsDomain oDom in m_dicAllDomains.Values)
                {
                    arrReturn[i] = oDom;
                    i++;
                }
                return arrReturn;
            }
        }
        /// <summary>
        /// Set CheckBox by name
        /// </summary>
        /// <param name="sDomainName"></param>
        /// <param name="bVal"></param>
        public void SetCheckBox(string sDomainName, bool bVal)
        {
            // Unlike SelectDomain, the match here is case-sensitive, stops at the first hit, and
            // can also uncheck.
            foreach (sxSingleDomainCheckbox ssdcb_Curr in arrDomainCheckboxes)
            {
                if (ssdcb_Curr.sDomainName == sDomainName)
                {
                    ssdcb_Curr.bChecked = bVal;
                    break;
                }
            }
        }
        
        void ucDomainSelectionBox_evntSingleDomainCheckBoxCheckedChanged(string sDomainName, bool bChecked)
        {
            if (evntDomainCheckBoxCheckedChanged != null)
            {
                // The previous values go out before they are overwritten, so checking A and then
                // unchecking B sends (B, false, A, true) the second time.
                evntDomainCheckBoxCheckedChanged(sDomainName, bChecked, this.sLastDomainName, this.bLastChecked);
                sLastDomainName = sDomainName;
                bLastChecked = bChecked;
            }
        }

        #endregion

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

        #region Windows Komponenten-Designer-generierter Code

        /// <summary>
        /// flowLayoutPanel1 scrolls inside pnlBKG, which fills the control, and InitDomains adds
        /// the checkboxes to it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBKG = new DevComponents.DotNetBar.PanelEx();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlBKG.SuspendLayout();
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
            this.pnlBKG.Size = new System.Drawing.Size(252, 165);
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
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(252, 165);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // ucDomainSelectionBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.pnlBKG);
            this.Name = "ucDomainSelectionBox";
            this.Size = new System.Drawing.Size(252, 165);
            this.pnlBKG.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
