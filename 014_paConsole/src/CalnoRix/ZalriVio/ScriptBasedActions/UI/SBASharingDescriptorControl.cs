/*
 * Shows and edits the sharing metadata of a script-based action in a WinForms panel. The public
 * Init stores the SBADescriptor, fills the fields from its ShareDescriptor, then sets the
 * category. Each field's change handler writes its value straight back to the share descriptor or
 * the descriptor, so edits apply as the user types and no separate save step exists. Both objects
 * must be stored before any field is set, because setting a field's text raises the same handlers.
 * DisableControls switches all the editing fields on or off together.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;             
using CalnoRix.General;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class SBASharingDescriptorControl : UserControl
    {
        #region Private Fields

        // The logger
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Source object
        private SBASharingDescriptor shareDescriptor;

        // Descriptor
        private SBADescriptor descriptor;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public SBASharingDescriptorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the descriptor before filling the fields, because the Creator and Last Editor
        /// handlers write to it as soon as their text is set. The category is set after the inner
        /// Init, so it is applied even when that Init returns early on a null share descriptor.
        /// </summary>
        public void Init(SBADescriptor sBADescriptor)
        {
            descriptor = sBADescriptor;
            Init(sBADescriptor.ShareDescriptor);
            CategoryComboBox.Text = descriptor.Category;

        }

        #endregion

        #region Private Methods

        private void Init(SBASharingDescriptor _descriptor)
        {
            try
            {
                // Assigned before any field is filled, since setting each field's text raises its
                // TextChanged handler, which writes back into this object.
                shareDescriptor = _descriptor;
                if (_descriptor == null)
                    return;
                txtAuthor.Text = _descriptor.Author;
                txtCreator.Text = descriptor.CreatorName;
                txtMail.Text = _descriptor.ContactEmail;
                txtLastEditor.Text = descriptor.LastEditorName;
                txtTags.Text = _descriptor.Tags;
                // Removes a single trailing comma for display, so "a,b," becomes "a,b". Setting
                // the text raises txtTags_TextChanged, which normalises the value and stores it
                // again.
                if (!string.IsNullOrEmpty(txtTags.Text) && txtTags.Text.EndsWith(","))
                    txtTags.Text = txtTags.Text.Substring(0, txtTags.Text.Length - 1);
                txtCredits.Text = Utils.LF2CRLF(_descriptor.Credits);
                txtNotes.Text = Utils.LF2CRLF(_descriptor.Notes);
                // Shown for reading only: txtCount has no change handler and starts disabled.
                txtCount.Text = _descriptor.DownloadCount.ToString();
                cbxAllowExposeEmail.Checked = _descriptor.AllowExposeEmail;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so fields after the failing one keep
                // their previous contents.
                logger.ErrorFormat("Error occurred while init SBA Sharing Descriptor Control.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void textBoxAuthor_TextChanged(object sender, EventArgs e)
        {
            shareDescriptor.Author = txtAuthor.Text;
        }

        private void textBoxMail_TextChanged(object sender, EventArgs e)
        {
            shareDescriptor.ContactEmail = txtMail.Text;
        }

        private void cbxAllowExposeEmail_CheckedChanged(object sender, EventArgs e)
        {
            shareDescriptor.AllowExposeEmail = cbxAllowExposeEmail.Checked;
        }

        private void txtTags_TextChanged(object sender, EventArgs e)
        {
            var tags = txtTags.Text;
            // Turns one tag per line into a comma list. For example, "a\r\nb\r\n" becomes
            // "a\nb\n", then "a,b,", and after the trailing comma is cut it becomes "a,b". All
            // leading commas are removed, but only one trailing comma is.
            tags = tags.Replace("\r", "").Replace("\n", ",");
            tags = tags.TrimStart(',');
            if (!string.IsNullOrEmpty(tags) && tags.EndsWith(","))
                tags = tags.Substring(0, tags.Length - 1);
            shareDescriptor.Tags = tags;
        }

        private void textBoxCredit_TextChanged(object sender, EventArgs e)
        {
            shareDescriptor.Credits = txtCredits.Text;
        }

        private void textBoxNotes_TextChanged(object sender, EventArgs e)
        {
            shareDescriptor.Notes = txtNotes.Text;
        }

        /// <summary>
        /// Passing false also enables txtCount, which the designer creates disabled. The Allow
        /// Expose Email check box follows the same flag as the tags box.
        /// </summary>
        public void DisableControls(bool disableExecutionEdit)
        {
            this.txtTags.Enabled = this.cbxAllowExposeEmail.Enabled = !disableExecutionEdit;
            this.txtNotes.Enabled = !disableExecutionEdit;
            this.txtMail.Enabled = !disableExecutionEdit;
            this.txtCredits.Enabled = !disableExecutionEdit;
            this.txtCount.Enabled = !disableExecutionEdit;
            this.CategoryComboBox.Enabled = !disableExecutionEdit;
            this.txtAuthor.Enabled = !disableExecutionEdit;
            this.txtLastEditor.Enabled = !disableExecutionEdit;
            this.txtCreator.Enabled = !disableExecutionEdit;
        }

        private void txtCreator_TextChanged(object sender, EventArgs e)
        {
            descriptor.CreatorName = txtCreator.Text;

        }

        private void txtLastEditor_TextChanged(object sender, EventArgs e)
        {
            descriptor.LastEditorName= txtLastEditor.Text;
        }

        private void comboBoxCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            descriptor.Category = CategoryComboBox.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires each editable control to its handler. The first category
        /// item is an empty string, so an action can have no category.
        /// </summary>
        private void InitializeComponent()
        {
            labelX1 = new LabelX();
            labelX2 = new LabelX();
            labelX3 = new LabelX();
            labelX5 = new LabelX();
            labelX6 = new LabelX();
            labelX7 = new LabelX();
            cbxAllowExposeEmail = new CheckBoxX();
            txtAuthor = new TextBoxX();
            txtNotes = new TextBoxX();
            txtMail = new TextBoxX();
            txtCredits = new TextBoxX();
            txtTags = new TextBoxX();
            txtCount = new TextBoxX();
            labelX4 = new LabelX();
            txtCreator = new TextBoxX();
            labelX8 = new LabelX();
            txtLastEditor = new TextBoxX();
            labelX9 = new LabelX();
            CategoryComboBox = new ComboBox();
            SuspendLayout();
            // 
            // labelX1
            // 
            labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Location = new System.Drawing.Point(46, 6);
            labelX1.Margin = new Padding(4, 5, 4, 5);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(112, 35);
            labelX1.TabIndex = 0;
            labelX1.Text = "Author : ";
            // 
            // labelX2
            // 
            labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX2.Location = new System.Drawing.Point(46, 265);
            labelX2.Margin = new Padding(4, 5, 4, 5);
            labelX2.Name = "labelX2";
            labelX2.Size = new System.Drawing.Size(112, 35);
            labelX2.TabIndex = 1;
            labelX2.Text = "Tags : ";
            // 
            // labelX3
            // 
            labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX3.Location = new System.Drawing.Point(46, 389);
            labelX3.Margin = new Padding(4, 5, 4, 5);
            labelX3.Name = "labelX3";
            labelX3.Size = new System.Drawing.Size(112, 35);
            labelX3.TabIndex = 2;
            labelX3.Text = "Credits : ";
            // 
            // labelX5
            // 
            labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX5.Location = new System.Drawing.Point(46, 131);
            labelX5.Margin = new Padding(4, 5, 4, 5);
            labelX5.Name = "labelX5";
            labelX5.Size = new System.Drawing.Size(130, 35);
            labelX5.TabIndex = 4;
            labelX5.Text = "ContactEmail : ";
            // 
            // labelX6
            // 
            labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX6.Location = new System.Drawing.Point(46, 514);
            labelX6.Margin = new Padding(4, 5, 4, 5);
            labelX6.Name = "labelX6";
            labelX6.Size = new System.Drawing.Size(112, 35);
            labelX6.TabIndex = 5;
            labelX6.Text = "Notes :";
            // 
            // labelX7
            // 
            labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX7.Location = new System.Drawing.Point(46, 640);
            labelX7.Margin = new Padding(4, 5, 4, 5);
            labelX7.Name = "labelX7";
            labelX7.Size = new System.Drawing.Size(150, 35);
            labelX7.TabIndex = 6;
            labelX7.Text = "DownloadCount : ";
            // 
            // cbxAllowExposeEmail
            // 
            cbxAllowExposeEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            cbxAllowExposeEmail.Location = new System.Drawing.Point(46, 175);
            cbxAllowExposeEmail.Margin = new Padding(4, 5, 4, 5);
            cbxAllowExposeEmail.Name = "cbxAllowExposeEmail";
            cbxAllowExposeEmail.Size = new System.Drawing.Size(183, 35);
            cbxAllowExposeEmail.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            cbxAllowExposeEmail.TabIndex = 7;
            cbxAllowExposeEmail.Text = "Allow Expose Email";
            cbxAllowExposeEmail.CheckedChanged += cbxAllowExposeEmail_CheckedChanged;
            // 
            // txtAuthor
            // 
            txtAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtAuthor.BackColor = System.Drawing.Color.White;
            txtAuthor.Border.Class = "TextBoxBorder";
            txtAuthor.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtAuthor.DisabledBackColor = System.Drawing.Color.White;
            txtAuthor.ForeColor = System.Drawing.Color.Black;
            txtAuthor.Location = new System.Drawing.Point(186, 11);
            txtAuthor.Margin = new Padding(4, 5, 4, 5);
            txtAuthor.Name = "txtAuthor";
            txtAuthor.PreventEnterBeep = true;
            txtAuthor.Size = new System.Drawing.Size(442, 26);
            txtAuthor.TabIndex = 8;
            txtAuthor.TextChanged += textBoxAuthor_TextChanged;
            // 
            // txtNotes
            // 
            txtNotes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtNotes.BackColor = System.Drawing.Color.White;
            txtNotes.Border.Class = "TextBoxBorder";
            txtNotes.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtNotes.DisabledBackColor = System.Drawing.Color.White;
            txtNotes.ForeColor = System.Drawing.Color.Black;
            txtNotes.Location = new System.Drawing.Point(46, 558);
            txtNotes.Margin = new Padding(4, 5, 4, 5);
            txtNotes.Multiline = true;
            txtNotes.Name = "txtNotes";
            txtNotes.PreventEnterBeep = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.Size = new System.Drawing.Size(582, 71);
            txtNotes.TabIndex = 9;
            txtNotes.TextChanged += textBoxNotes_TextChanged;
            // 
            // txtMail
            // 
            txtMail.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtMail.BackColor = System.Drawing.Color.White;
            txtMail.Border.Class = "TextBoxBorder";
            txtMail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtMail.DisabledBackColor = System.Drawing.Color.White;
            txtMail.ForeColor = System.Drawing.Color.Black;
            txtMail.Location = new System.Drawing.Point(186, 131);
            txtMail.Margin = new Padding(4, 5, 4, 5);
            txtMail.Name = "txtMail";
            txtMail.PreventEnterBeep = true;
            txtMail.Size = new System.Drawing.Size(442, 26);
            txtMail.TabIndex = 10;
            txtMail.TextChanged += textBoxMail_TextChanged;
            // 
            // txtCredits
            // 
            txtCredits.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtCredits.BackColor = System.Drawing.Color.White;
            txtCredits.Border.Class = "TextBoxBorder";
            txtCredits.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtCredits.DisabledBackColor = System.Drawing.Color.White;
            txtCredits.ForeColor = System.Drawing.Color.Black;
            txtCredits.Location = new System.Drawing.Point(46, 434);
            txtCredits.Margin = new Padding(4, 5, 4, 5);
            txtCredits.Multiline = true;
            txtCredits.Name = "txtCredits";
            txtCredits.PreventEnterBeep = true;
            txtCredits.ScrollBars = ScrollBars.Vertical;
            txtCredits.Size = new System.Drawing.Size(582, 71);
            txtCredits.TabIndex = 11;
            txtCredits.TextChanged += textBoxCredit_TextChanged;
            // 
            // txtTags
            // 
            txtTags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtTags.BackColor = System.Drawing.Color.White;
            txtTags.Border.Class = "TextBoxBorder";
            txtTags.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtTags.DisabledBackColor = System.Drawing.Color.White;
            txtTags.ForeColor = System.Drawing.Color.Black;
            txtTags.Location = new System.Drawing.Point(46, 309);
            txtTags.Margin = new Padding(4, 5, 4, 5);
            txtTags.Multiline = true;
            txtTags.Name = "txtTags";
            txtTags.PreventEnterBeep = true;
            txtTags.ScrollBars = ScrollBars.Vertical;
            txtTags.Size = new System.Drawing.Size(582, 71);
            txtTags.TabIndex = 12;
            txtTags.TextChanged += txtTags_TextChanged;
            // 
            // txtCount
            // 
            txtCount.BackColor = System.Drawing.Color.White;
            txtCount.Border.Class = "TextBoxBorder";
            txtCount.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtCount.DisabledBackColor = System.Drawing.Color.White;
            txtCount.Enabled = false;
            txtCount.ForeColor = System.Drawing.Color.Black;
            txtCount.Location = new System.Drawing.Point(186, 645);
            txtCount.Margin = new Padding(4, 5, 4, 5);
            txtCount.Name = "txtCount";
            txtCount.PreventEnterBeep = true;
            txtCount.Size = new System.Drawing.Size(158, 26);
            txtCount.TabIndex = 13;
            // 
            // labelX4
            // 
            labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX4.Location = new System.Drawing.Point(46, 220);
            labelX4.Margin = new Padding(4, 5, 4, 5);
            labelX4.Name = "labelX4";
            labelX4.Size = new System.Drawing.Size(112, 35);
            labelX4.TabIndex = 14;
            labelX4.Text = "Category : ";
            // 
            // txtCreator
            // 
            txtCreator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtCreator.BackColor = System.Drawing.Color.White;
            txtCreator.Border.Class = "TextBoxBorder";
            txtCreator.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtCreator.DisabledBackColor = System.Drawing.Color.White;
            txtCreator.ForeColor = System.Drawing.Color.Black;
            txtCreator.Location = new System.Drawing.Point(186, 51);
            txtCreator.Margin = new Padding(4, 5, 4, 5);
            txtCreator.Name = "txtCreator";
            txtCreator.PreventEnterBeep = true;
            txtCreator.Size = new System.Drawing.Size(442, 26);
            txtCreator.TabIndex = 17;
            txtCreator.TextChanged += txtCreator_TextChanged;
            // 
            // labelX8
            // 
            labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX8.Location = new System.Drawing.Point(46, 51);
            labelX8.Margin = new Padding(4, 5, 4, 5);
            labelX8.Name = "labelX8";
            labelX8.Size = new System.Drawing.Size(112, 35);
            labelX8.TabIndex = 16;
            labelX8.Text = "Creator : ";
            // 
            // txtLastEditor
            // 
            txtLastEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtLastEditor.BackColor = System.Drawing.Color.White;
            txtLastEditor.Border.Class = "TextBoxBorder";
            txtLastEditor.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtLastEditor.DisabledBackColor = System.Drawing.Color.White;
            txtLastEditor.ForeColor = System.Drawing.Color.Black;
            txtLastEditor.Location = new System.Drawing.Point(186, 91);
            txtLastEditor.Margin = new Padding(4, 5, 4, 5);
            txtLastEditor.Name = "txtLastEditor";
            txtLastEditor.PreventEnterBeep = true;
            txtLastEditor.Size = new System.Drawing.Size(442, 26);
            txtLastEditor.TabIndex = 19;
            txtLastEditor.TextChanged += txtLastEditor_TextChanged;
            // 
            // labelX9
            // 
            labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX9.Location = new System.Drawing.Point(46, 91);
            labelX9.Margin = new Padding(4, 5, 4, 5);
            labelX9.Name = "labelX9";
            labelX9.Size = new System.Drawing.Size(112, 35);
            labelX9.TabIndex = 18;
            labelX9.Text = "Last Editor : ";
            // 
            // CategoryComboBox
            // 
            CategoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            CategoryComboBox.FormattingEnabled = true;
            CategoryComboBox.Items.AddRange(new object[] { "", "User Environment", "Session Management", "System Health", "Group Policy", "Network Analysis", "Power Management", "Processes Management", "CVAD Management", "Horizon Management", "Netscaler Management", "Cloud Management", "Miscellaneous", "Host Management", "Organizational Actions" });
            CategoryComboBox.Location = new System.Drawing.Point(186, 222);
            CategoryComboBox.Margin = new Padding(4, 5, 4, 5);
            CategoryComboBox.Name = "comboBoxCategory";
            CategoryComboBox.Size = new System.Drawing.Size(440, 28);
            CategoryComboBox.TabIndex = 20;
            CategoryComboBox.SelectedIndexChanged += comboBoxCategory_SelectedIndexChanged;
            // 
            // SBASharingDescriptorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CategoryComboBox);
            Controls.Add(txtLastEditor);
            Controls.Add(labelX9);
            Controls.Add(txtCreator);
            Controls.Add(labelX8);
            Controls.Add(labelX4);
            Controls.Add(txtCount);
            Controls.Add(txtTags);
            Controls.Add(txtCredits);
            Controls.Add(txtMail);
            Controls.Add(txtNotes);
            Controls.Add(txtAuthor);
            Controls.Add(cbxAllowExposeEmail);
            Controls.Add(labelX7);
            Controls.Add(labelX6);
            Controls.Add(labelX5);
            Controls.Add(labelX3);
            Controls.Add(labelX2);
            Controls.Add(labelX1);
            Margin = new Padding(4, 5, 4, 5);
            Name = "SBASharingDescriptorControl";
            Size = new System.Drawing.Size(678, 694);
            ResumeLayout(false);
        }


        #endregion

        #region Private Fields

        private IContainer components;
        private CheckBoxX cbxAllowExposeEmail;
        private LabelX labelX1;
        private LabelX labelX2;
        private LabelX labelX3;
        private LabelX labelX5;
        private LabelX labelX6;
        private LabelX labelX7;
        private TextBoxX txtAuthor;
        private TextBoxX txtNotes;
        private TextBoxX txtMail;
        private TextBoxX txtCredits;
        private TextBoxX txtTags;
        private TextBoxX txtCount;
        private LabelX labelX4;
        private TextBoxX txtCreator;
        private LabelX labelX8;
        private TextBoxX txtLastEditor;
        private LabelX labelX9;
        private ComboBox CategoryComboBox;

        #endregion
    }
}
