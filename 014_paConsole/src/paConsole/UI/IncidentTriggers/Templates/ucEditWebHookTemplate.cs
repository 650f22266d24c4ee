/*
 * Edits a webhook template whose Subject carries HTTP headers and whose Body carries the request
 * body. Init stores the template and the edit flag, then shows either the stored texts or resource
 * placeholders. ValidateParameters later compares the edited texts against that stored template,
 * and otherwise runs TriggerTemplateValidator and attaches its messages to the two captions
 * through an ErrorProvider. Subject and Body return the texts trimmed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Controls.Transparent;

namespace paConsole.UI.IncidentTriggers.Templates
{
    public class ucEditWebHookTemplate : UserControl, ITemplateEditor
    {
        private IContainer components;
        private TableLayoutPanel webHookTableLayoutPanel;
        private LinkLabel bodyLinkLabel;
        private LinkLabel headersLinkLabel;
        private RichTextBox bodyRichTextBox;
        private RichTextBox headersRichTextBox;
        private ErrorProvider errorProvider;

        public ucEditWebHookTemplate()
        {
            InitializeComponent();
        }

        public string Subject => headersRichTextBox.Text?.Trim();
        public string Body => bodyRichTextBox.Text?.Trim();
        /// <summary>
        /// Set together with IsEdit in Init after the null check, so it is non-null whenever IsEdit
        /// is true.
        /// </summary>
        private TemplateModel OriginalTemplate { get; set; }
        private bool IsEdit { get; set; }

        public void Init(TemplateModel template, bool isEdit)
        {
            if (template == null)
                return;
            OriginalTemplate = template;
            IsEdit = isEdit;

            // Stored texts are shown only when editing or when the template is not a default one,
            // and only if both are non-null and the format is WebHook. For example, a new trigger
            // built from a default template gets the placeholders.
            if ((isEdit || !template.IsDefault) &&
                template.Subject != null &&
                template.Body != null &&
                template.FormatType == TemplateFormatType.WebHook)
            {
                headersRichTextBox.Text = template.Subject;
                bodyRichTextBox.Text = template.Body;
            }
            else
            {
                headersRichTextBox.Text = Properties.Resources.WebHookTemplateHeaderPlaceholder;
                bodyRichTextBox.Text = Properties.Resources.WebHookTemplateBodyPlaceholder;
            }
        }

        public bool ValidateParameters()
        {
            // An edit whose raw texts still equal the originals passes without validation. The
            // comparison uses untrimmed text, so added trailing spaces force validation.
            if (IsEdit && string.Equals(headersRichTextBox.Text, OriginalTemplate.Subject) &&
                string.Equals(bodyRichTextBox.Text, OriginalTemplate.Body))
                return true;

            var result = TriggerTemplateValidator.ValidateWebHookTriggerData(headersRichTextBox.Text, bodyRichTextBox.Text, false);
            if (result.HasErrors)
            {
                // A common error marks both captions, and header errors are joined one per line.
                if (!string.IsNullOrEmpty(result.CommonError))
                {
                    SetControlError(result.CommonError, headersLinkLabel);
                    SetControlError(result.CommonError, bodyLinkLabel);
                }

                if (result.HttpHeadersErrors.Any())
                {
                    var httpHeaderErrors = string.Join(Environment.NewLine, result.HttpHeadersErrors);
                    SetControlError(httpHeaderErrors, headersLinkLabel);
                }

                if (!string.IsNullOrEmpty(result.BodyError))
                {
                    SetControlError(result.BodyError, bodyLinkLabel);
                }

                return false;
            }

            return true;
        }

        private void SetControlError(string error, Control control)
        {
            // Error icons sit to the right of the caption labels, not the text boxes.
            errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleRight);
            errorProvider.SetError(control, error);
        }

        private void SendWebHookTemplateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.EmailTemplate);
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
            webHookTableLayoutPanel = new TableLayoutPanel();
            bodyRichTextBox = new RichTextBox();
            headersLinkLabel = new LinkLabel();
            bodyLinkLabel = new LinkLabel();
            headersRichTextBox = new RichTextBox();
            errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider).BeginInit();
            webHookTableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // webHookTableLayoutPanel
            // 
            webHookTableLayoutPanel.ColumnCount = 3;
            webHookTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
            webHookTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            webHookTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            webHookTableLayoutPanel.Controls.Add(headersRichTextBox, 0, 1);
            webHookTableLayoutPanel.Controls.Add(bodyRichTextBox, 0, 3);
            webHookTableLayoutPanel.Controls.Add(headersLinkLabel, 0, 0);
            webHookTableLayoutPanel.Controls.Add(bodyLinkLabel, 0, 2);
            webHookTableLayoutPanel.Dock = DockStyle.Fill;
            webHookTableLayoutPanel.Location = new Point(0, 0);
            webHookTableLayoutPanel.Name = "webHookTableLayoutPanel";
            webHookTableLayoutPanel.RowCount = 4;
            webHookTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            webHookTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            webHookTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            webHookTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 70F));
            webHookTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            webHookTableLayoutPanel.Size = new Size(440, 432);
            webHookTableLayoutPanel.TabIndex = 0;
            // 
            // bodyRichTextBox
            // 
            bodyRichTextBox.AcceptsTab = true;
            webHookTableLayoutPanel.SetColumnSpan(bodyRichTextBox, 3);
            bodyRichTextBox.Dock = DockStyle.Fill;
            bodyRichTextBox.Location = new Point(3, 160);
            bodyRichTextBox.Name = "bodyRichTextBox";
            bodyRichTextBox.Size = new Size(434, 269);
            bodyRichTextBox.TabIndex = 46;
            bodyRichTextBox.Text = "";
            bodyRichTextBox.WordWrap = false;
            bodyRichTextBox.SelectionTabs = new int[] { 20, 40, 80, 160 };
            // 
            // headersLinkLabel
            // 
            headersLinkLabel.AutoSize = true;
            webHookTableLayoutPanel.SetColumnSpan(headersLinkLabel, 3);
            headersLinkLabel.Dock = DockStyle.Left;
            headersLinkLabel.LinkArea = new LinkArea(14, 9);
            headersLinkLabel.Location = new Point(3, 0);
            headersLinkLabel.Name = "headersLinkLabel";
            headersLinkLabel.Size = new Size(434, 20);
            headersLinkLabel.TabIndex = 45;
            headersLinkLabel.TabStop = true;
            headersLinkLabel.Text = "HTTP Headers (variables):";
            headersLinkLabel.TextAlign = ContentAlignment.BottomLeft;
            headersLinkLabel.UseCompatibleTextRendering = true;
            headersLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(SendWebHookTemplateLinkLabel_LinkClicked);
            // 
            // bodyLinkLabel
            // 
            bodyLinkLabel.AutoSize = true;
            webHookTableLayoutPanel.SetColumnSpan(bodyLinkLabel, 3);
            bodyLinkLabel.Dock = DockStyle.Left;
            bodyLinkLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            bodyLinkLabel.LinkArea = new LinkArea(6, 9);
            bodyLinkLabel.Location = new Point(3, 137);
            bodyLinkLabel.Name = "bodyLinkLabel";
            bodyLinkLabel.Size = new Size(434, 20);
            bodyLinkLabel.TabIndex = 44;
            bodyLinkLabel.TabStop = true;
            bodyLinkLabel.Text = "Body (variables):";
            bodyLinkLabel.TextAlign = ContentAlignment.BottomLeft;
            bodyLinkLabel.UseCompatibleTextRendering = true;
            bodyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(SendWebHookTemplateLinkLabel_LinkClicked);
            // 
            // headersRichTextBox
            // 
            headersRichTextBox.AcceptsTab = true;
            webHookTableLayoutPanel.SetColumnSpan(headersRichTextBox, 3);
            headersRichTextBox.Dock = DockStyle.Fill;
            headersRichTextBox.Location = new Point(3, 23);
            headersRichTextBox.Name = "headersRichTextBox";
            headersRichTextBox.Size = new Size(434, 111);
            headersRichTextBox.TabIndex = 47;
            headersRichTextBox.Text = "";
            headersRichTextBox.WordWrap = false;
            headersRichTextBox.SelectionTabs = new int[] { 20, 40, 80, 160 };
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // ucEditWebHookTemplate
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(webHookTableLayoutPanel);
            Name = "ucEditWebHookTemplate";
            Size = new Size(440, 432);
            webHookTableLayoutPanel.ResumeLayout(false);
            webHookTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
        }
    }
}
