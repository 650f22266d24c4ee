/*
 * Edits a plain subject-and-body template: Init fills a subject text box and a body rich text box
 * from a template model, Subject and Body hand back the raw text, and ValidateParameters gates
 * saving. The link inside the body caption opens a help page through LinksManager.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Controls.Transparent;

namespace paConsole.UI.IncidentTriggers.Templates
{
    public class ucEditGeneralTemplate : UserControl, ITemplateEditor
    {
        private IContainer components;
        private TransparentTableLayoutPanel emailTransparentTableLayoutPanel;
        private Label subjectLabel;
        private TextBox tbSubject;
        private LinkLabel linkLabel1;
        private RichTextBox rtbBody;

        public ucEditGeneralTemplate()
        {
            InitializeComponent();
        }

        private void sendEmailLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.EmailTemplate);
        }

        public string Subject => tbSubject.Text;
        public string Body => rtbBody.Text;

        public bool ValidateParameters()
        {
            // Only a null text fails, so an empty subject or body still passes.
            if (tbSubject.Text == null || rtbBody.Text == null)
                return false;
            return true;
        }

        /// <summary>
        /// A null template leaves the fields as they are, while a template of another format type
        /// clears both, so that template's text is not shown here.
        /// </summary>
        public void Init(TemplateModel template)
        {
            if (template == null)
                return;
            if (template.FormatType == TemplateFormatType.General)
            {
                tbSubject.Text = template.Subject;
                rtbBody.Text = template.Body;
            }
            else
            {
                tbSubject.Text = string.Empty;
                rtbBody.Text = string.Empty;
            }
        }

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
            components = new Container();
            emailTransparentTableLayoutPanel = new TransparentTableLayoutPanel(components);
            rtbBody = new RichTextBox();
            linkLabel1 = new LinkLabel();
            tbSubject = new TextBox();
            subjectLabel = new Label();
            emailTransparentTableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // emailTransparentTableLayoutPanel
            // 
            emailTransparentTableLayoutPanel.ColumnCount = 3;
            emailTransparentTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
            emailTransparentTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            emailTransparentTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            emailTransparentTableLayoutPanel.Controls.Add(rtbBody, 0, 2);
            emailTransparentTableLayoutPanel.Controls.Add(linkLabel1, 0, 1);
            emailTransparentTableLayoutPanel.Controls.Add(tbSubject, 3, 0);
            emailTransparentTableLayoutPanel.Controls.Add(subjectLabel, 0, 0);
            emailTransparentTableLayoutPanel.Dock = DockStyle.Fill;
            emailTransparentTableLayoutPanel.Location = new Point(0, 0);
            emailTransparentTableLayoutPanel.Name = "emailTransparentTableLayoutPanel";
            emailTransparentTableLayoutPanel.RowCount = 3;
            emailTransparentTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            emailTransparentTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            emailTransparentTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            emailTransparentTableLayoutPanel.Size = new Size(440, 432);
            emailTransparentTableLayoutPanel.TabIndex = 0;
            // 
            // rtbBody
            // 
            rtbBody.AcceptsTab = true;
            emailTransparentTableLayoutPanel.SetColumnSpan(rtbBody, 3);
            rtbBody.Dock = DockStyle.Fill;
            rtbBody.Location = new Point(3, 58);
            rtbBody.Name = "rtbBody";
            rtbBody.Size = new Size(434, 371);
            rtbBody.TabIndex = 44;
            rtbBody.Text = "";
            rtbBody.WordWrap = false;
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.Dock = DockStyle.Fill;
            linkLabel1.LinkArea = new LinkArea(6, 9);
            linkLabel1.Location = new Point(3, 30);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(89, 25);
            linkLabel1.TabIndex = 43;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Body (variables):";
            linkLabel1.TextAlign = ContentAlignment.BottomLeft;
            linkLabel1.UseCompatibleTextRendering = true;
            linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(sendEmailLinkLabel_LinkClicked);
            // 
            // tbSubject
            // 
            tbSubject.Dock = DockStyle.Fill;
            tbSubject.Location = new Point(118, 5);
            tbSubject.Margin = new Padding(3, 5, 3, 3);
            tbSubject.Name = "tbSubject";
            tbSubject.Size = new Size(319, 20);
            tbSubject.TabIndex = 42;
            // 
            // subjectLabel
            // 
            subjectLabel.AutoSize = true;
            subjectLabel.Dock = DockStyle.Fill;
            subjectLabel.Location = new Point(3, 0);
            subjectLabel.Name = "subjectLabel";
            subjectLabel.Size = new Size(89, 30);
            subjectLabel.TabIndex = 38;
            subjectLabel.Text = "Subject:";
            subjectLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucEditGeneralTemplate
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(emailTransparentTableLayoutPanel);
            Name = "ucEditGeneralTemplate";
            Size = new Size(440, 432);
            emailTransparentTableLayoutPanel.ResumeLayout(false);
            emailTransparentTableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
