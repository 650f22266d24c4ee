/*
 * Builds or edits an event-log filter in a modal dialog with five fields (event id, source, log
 * name, event type, message), each switched on by a checkbox that also enables its input. Callers
 * first run InitAdd or InitEdit, or one of the Show helpers that call InitEdit and then
 * ShowDialog. InitControls clears every field and creates the filter object. On OK the input is
 * checked, then FillFilter copies only the ticked fields into that object, and GetFilter hands it
 * back. Cancel sets it to null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;

namespace paConsole.UI.Dialogs
{
public class EventLogFilterAddOrEditDialog : MetroForm
{
    /// <summary>
    /// Created new by each InitControls call, so InitEdit never changes the filter passed in.
    /// FillFilter writes into this object and GetFilter returns it. It is null after Cancel.
    /// </summary>
    private CalnoRix.ZalriVio.Common.paEventLogEntryFilter filter;
    private IContainer components;
    private ErrorProvider errorProvider;
    private ModalWindowEnabler modalWindowEnabler;
    private PanelEx panelEx1;
    private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
    private TextBoxX txtEventId;
    private TextBoxX txtSource;
    private TextBoxX txtLogName;
    private CheckBoxX checkBoxEventId;
    private CheckBoxX checkBoxSource;
    private CheckBoxX checkBoxLogName;
    private CheckBoxX checkBoxEventLevel;
    private ComboBoxEx dropListEventLevel;
    private CheckBoxX checkBoxMessage;
    private TextBoxX txtMessage;
    private Panel panel1;
    private LabelX lblDescription;
    private ButtonX btnOk;
    private ButtonX btnCancel;
    public EventLogFilterAddOrEditDialog()
    {
        this.InitializeComponent();
    }
    /// <summary>
    /// When validation fails the dialog stays open, and the reason is shown by the error icon or
    /// the message box.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
        if (!this.ValidateInput())
        {
            return;
        }
        this.FillFilter();
        base.DialogResult = DialogResult.OK;
        base.Close();
    }
    private bool ValidateEventId()
    {
        // Empty text passes. "70000" parses as ulong but not ushort, so it gets the range message.
        // "abc" or "-5" fails both parses and gets the digits-only message. The text is checked
        // even when the Event ID box is unticked.
        ushort eventId;
        if (!string.IsNullOrEmpty(this.txtEventId.Text) && !ushort.TryParse(this.txtEventId.Text, out eventId))
        {
            ulong value;
            if (ulong.TryParse(this.txtEventId.Text, out value))
            {
                this.errorProvider.SetError(this.txtEventId, "Event Id value must be greater or equal to zero and less than 65535.");
                return false;
            }
            this.errorProvider.SetError(this.txtEventId, "EventId value must contains numbers only");
            return false;
        }
        if (ushort.TryParse(this.txtEventId.Text, out eventId) && eventId < 0)
        {
            this.errorProvider.SetError(this.txtEventId, "Event Id value must be greater or equal to zero and less than 65535.");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Unticked fields are not written, so typed text in an unticked field is ignored. The event
    /// level is copied only when an item is actually selected.
    /// </summary>
    private void FillFilter()
    {
        if (this.checkBoxEventId.Checked)
        {
            this.filter.EventId = this.txtEventId.Text;
        }
        if (this.checkBoxEventLevel.Checked && this.dropListEventLevel.SelectedItem != null)
        {
            this.filter.EventLevel = this.dropListEventLevel.SelectedItem.ToString();
        }
        if (this.checkBoxLogName.Checked)
        {
            this.filter.LogName = this.txtLogName.Text;
        }
        if (this.checkBoxMessage.Checked)
        {
            this.filter.Message = this.txtMessage.Text;
        }
        if (this.checkBoxSource.Checked)
        {
            this.filter.Source = this.txtSource.Text;
        }
    }
    /// <summary>
    /// btnCancel also has DialogResult.Cancel and is the form's CancelButton, so Esc ends up here
    /// too. A caller that reads GetFilter after Cancel gets null.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.filter = null;
        base.Close();
    }
    private void InitControls()
    {
        // Each InitControls call appends these three names to the list.
        this.dropListEventLevel.Items.Add(EventLogEntryType.Error.ToString());
        this.dropListEventLevel.Items.Add(EventLogEntryType.FailureAudit.ToString());
        this.dropListEventLevel.Items.Add(EventLogEntryType.Warning.ToString());
        // The chained assignment leaves every checkbox unticked and every input disabled.
        this.checkBoxEventLevel.Checked = (this.dropListEventLevel.Enabled = (this.checkBoxEventId.Checked = (this.txtEventId.Enabled = (this.checkBoxLogName.Checked = (this.txtLogName.Enabled = (this.checkBoxSource.Checked = (this.txtSource.Enabled = (this.checkBoxMessage.Checked = (this.txtMessage.Enabled = false)))))))));
        this.filter = new CalnoRix.ZalriVio.Common.paEventLogEntryFilter();
    }
    public void InitAdd()
    {
        this.InitControls();
    }
    /// <summary>
    /// Prefills from oFilter, then locks the Message checkbox. Its ticked state stays whatever
    /// InitEdit set from oFilter.Message.
    /// </summary>
    public DialogResult ShowAddFrequestEventDialog(CalnoRix.ZalriVio.Common.paEventLogEntryFilter oFilter)
    {
        this.InitEdit(oFilter);
        this.checkBoxMessage.Enabled = false;
        return this.ShowDialog();
    }
    public DialogResult ShowAddFilterEntryDialog(CalnoRix.ZalriVio.Client.paEventRecord record)
    {
        try
        {
            // Copies every record field in, so InitEdit ticks each one that is non-empty.
            CalnoRix.ZalriVio.Common.paEventLogEntryFilter oFilter = new CalnoRix.ZalriVio.Common.paEventLogEntryFilter
            {
                EventId = record.EventID.ToString(),
                EventLevel = record.EntryType.ToString(),
                LogName = record.sLogName,
                Source = record.Source,
                Message = record.Message
            };
            this.InitEdit(oFilter);
            // Keeps the message text visible but leaves it out of the filter unless the user ticks
            // it again.
            this.checkBoxMessage.Checked = false;
            return this.ShowDialog();
        }
        catch (Exception ex)
        {
            Trace.Write("Error occurred during ShowAddFilterEntryDialog at EventLogFilterEditDialog. " + ex.Message);
            DialogResult result = DialogResult.Cancel;
            this.DialogResult = DialogResult.Cancel;
            return result;
        }
    }
    public void InitEdit(CalnoRix.ZalriVio.Common.paEventLogEntryFilter oFilter)
    {
        this.InitControls();
        // Text fields are ticked only when non-empty, but EventLevel is ticked whenever it is not
        // null, even if empty.
        if (!string.IsNullOrEmpty(oFilter.EventId))
        {
            this.checkBoxEventId.Checked = (this.txtEventId.Enabled = true);
            this.txtEventId.Text = oFilter.EventId;
        }
        if (!string.IsNullOrEmpty(oFilter.LogName))
        {
            this.checkBoxLogName.Checked = (this.txtLogName.Enabled = true);
            this.txtLogName.Text = oFilter.LogName;
        }
        if (!string.IsNullOrEmpty(oFilter.Message))
        {
            this.checkBoxMessage.Checked = (this.txtMessage.Enabled = true);
            this.txtMessage.Text = oFilter.Message;
        }
        if (!string.IsNullOrEmpty(oFilter.Source))
        {
            this.checkBoxSource.Checked = (this.txtSource.Enabled = true);
            this.txtSource.Text = oFilter.Source;
        }
        if (oFilter.EventLevel != null)
        {
            this.checkBoxEventLevel.Checked = (this.dropListEventLevel.Enabled = true);
            // A level that is not one of the three listed names, such as "Information", leaves
            // nothing selected while the box stays ticked. FillFilter then skips the level.
            this.dropListEventLevel.SelectedItem = oFilter.EventLevel;
        }
    }
    private bool ValidateInput()
    {
        // Because of short-circuiting, the empty-filter check, and its message box, runs only
        // after the event id passes.
        return this.ValidateEventId() && !this.IsEmptyFilter();
    }
    private bool IsEmptyFilter()
    {
        // The non-short-circuit | runs both tests. The filter counts as empty when all five inputs
        // are blank or when no box is ticked. Example: Source ticked but blank, with Log Name
        // filled but unticked, fails both tests. It passes, and FillFilter writes an empty Source.
        bool flag = (string.IsNullOrEmpty(this.txtEventId.Text) && string.IsNullOrEmpty(this.txtLogName.Text) && string.IsNullOrEmpty(this.txtMessage.Text) && string.IsNullOrEmpty(this.txtSource.Text) && this.dropListEventLevel.SelectedItem == null) | this.NoFieldChecked();
        if (flag)
        {
            MessageBoxEx.Show("Empty filter is not allowed.", "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        return flag;
    }
    /// <summary>
    /// True only when all five checkboxes are unticked, whatever the inputs contain.
    /// </summary>
    private bool NoFieldChecked()
    {
        return !this.checkBoxLogName.Checked && !this.checkBoxEventLevel.Checked && !this.checkBoxEventId.Checked && !this.checkBoxMessage.Checked && !this.checkBoxSource.Checked;
    }
    /// <summary>
    /// Meaningful only after OK. It is null after Cancel, and without an Init call it was never
    /// created.
    /// </summary>
    public CalnoRix.ZalriVio.Common.paEventLogEntryFilter GetFilter()
    {
        return this.filter;
    }
    /// <summary>
    /// Gives live feedback with the same rules as ValidateEventId. Unlike it, this handler clears
    /// the error once the text is empty or parses as a ushort.
    /// </summary>
    private void txtEventId_TextChanged(object sender, EventArgs e)
    {
        ushort eventId;
        if (!string.IsNullOrEmpty(this.txtEventId.Text) && !ushort.TryParse(this.txtEventId.Text, out eventId))
        {
            ulong value;
            if (ulong.TryParse(this.txtEventId.Text, out value))
            {
                this.errorProvider.SetError(this.txtEventId, "Event Id value must be greater or equal to zero and less than 65535.");
                return;
            }
            this.errorProvider.SetError(this.txtEventId, "EventId value must contains numbers only");
            return;
        }
        else
        {
            if (ushort.TryParse(this.txtEventId.Text, out eventId) && eventId < 0)
            {
                this.errorProvider.SetError(this.txtEventId, "Event Id value must be greater or equal to zero and less than 65535.");
                return;
            }
            // Clearing through sender works because only txtEventId's TextChanged is wired to this
            // handler.
            this.errorProvider.SetError(sender as Control, "");
            return;
        }
    }
    /// <summary>
    /// Each CheckedChanged handler makes its input's Enabled follow the checkbox, so ticking a box
    /// in code, as InitEdit does, also updates the input.
    /// </summary>
    private void checkBoxEventId_CheckedChanged(object sender, EventArgs e)
    {
        this.txtEventId.Enabled = this.checkBoxEventId.Checked;
    }
    private void checkBoxSource_CheckedChanged(object sender, EventArgs e)
    {
        this.txtSource.Enabled = this.checkBoxSource.Checked;
    }
    private void checkBoxLogName_CheckedChanged(object sender, EventArgs e)
    {
        this.txtLogName.Enabled = this.checkBoxLogName.Checked;
    }
    private void checkBoxMessage_CheckedChanged(object sender, EventArgs e)
    {
        this.txtMessage.Enabled = this.checkBoxMessage.Checked;
    }
    private void checkBoxEventLevel_CheckedChanged(object sender, EventArgs e)
    {
        this.dropListEventLevel.Enabled = this.checkBoxEventLevel.Checked;
    }
    /// <summary>
    /// components holds the error provider, the button layout panel and the modal-window helper, so
    /// disposing it frees them along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(EventLogFilterAddOrEditDialog));
        this.errorProvider = new ErrorProvider(this.components);
        this.panelEx1 = new PanelEx();
        this.txtSource = new TextBoxX();
        this.txtLogName = new TextBoxX();
        this.txtEventId = new TextBoxX();
        this.checkBoxSource = new CheckBoxX();
        this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
        this.btnOk = new ButtonX();
        this.btnCancel = new ButtonX();
        this.checkBoxLogName = new CheckBoxX();
        this.checkBoxEventId = new CheckBoxX();
        this.checkBoxEventLevel = new CheckBoxX();
        this.txtMessage = new TextBoxX();
        this.dropListEventLevel = new ComboBoxEx();
        this.checkBoxMessage = new CheckBoxX();
        this.panel1 = new Panel();
        this.lblDescription = new LabelX();
        this.modalWindowEnabler = new ModalWindowEnabler(this.components);
        ((ISupportInitialize)this.errorProvider).BeginInit();
        this.panelEx1.SuspendLayout();
        this.transparentTableLayoutPanel1.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        this.errorProvider.ContainerControl = this;
        this.panelEx1.CanvasColor = SystemColors.Control;
        this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.VS2012;
        this.panelEx1.Controls.Add(this.txtSource);
        this.panelEx1.Controls.Add(this.txtLogName);
        this.panelEx1.Controls.Add(this.txtEventId);
        this.panelEx1.Controls.Add(this.checkBoxSource);
        this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
        this.panelEx1.Controls.Add(this.checkBoxLogName);
        this.panelEx1.Controls.Add(this.checkBoxEventId);
        this.panelEx1.Controls.Add(this.checkBoxEventLevel);
        this.panelEx1.Controls.Add(this.txtMessage);
        this.panelEx1.Controls.Add(this.dropListEventLevel);
        this.panelEx1.Controls.Add(this.checkBoxMessage);
        this.panelEx1.Controls.Add(this.panel1);
        this.panelEx1.Dock = DockStyle.Fill;
        this.panelEx1.Location = new Point(0, 0);
        this.panelEx1.Name = "panelEx1";
        this.panelEx1.Size = new Size(405, 317);
        this.panelEx1.Style.Alignment = StringAlignment.Center;
        this.panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
        this.panelEx1.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
        this.panelEx1.Style.Border = eBorderType.SingleLine;
        this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
        this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
        this.panelEx1.Style.GradientAngle = 90;
        this.panelEx1.TabIndex = 18;
        this.txtSource.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.txtSource.Border.Class = "TextBoxBorder";
        this.txtSource.Border.CornerType = eCornerType.Square;
        this.txtSource.Location = new Point(154, 137);
        this.txtSource.Name = "txtSource";
        this.txtSource.Size = new Size(226, 20);
        this.txtSource.TabIndex = 3;
        this.txtLogName.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.txtLogName.Border.Class = "TextBoxBorder";
        this.txtLogName.Border.CornerType = eCornerType.Square;
        this.txtLogName.Location = new Point(154, 167);
        this.txtLogName.Name = "txtLogName";
        this.txtLogName.Size = new Size(226, 20);
        this.txtLogName.TabIndex = 5;
        this.txtEventId.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.txtEventId.Border.Class = "TextBoxBorder";
        this.txtEventId.Border.CornerType = eCornerType.Square;
        this.txtEventId.Location = new Point(154, 106);
        this.txtEventId.Name = "txtEventId";
        this.txtEventId.Size = new Size(226, 20);
        this.txtEventId.TabIndex = 1;
        this.txtEventId.TextChanged += this.txtEventId_TextChanged;
        this.checkBoxSource.BackgroundStyle.Class = "";
        this.checkBoxSource.BackgroundStyle.CornerType = eCornerType.Square;
        this.checkBoxSource.Location = new Point(64, 136);
        this.checkBoxSource.Name = "checkBoxSource";
        this.checkBoxSource.Size = new Size(84, 23);
        this.checkBoxSource.Style = eDotNetBarStyle.VS2012;
        this.checkBoxSource.TabIndex = 2;
        this.checkBoxSource.Text = "Source";
        this.checkBoxSource.CheckedChanged += this.checkBoxSource_CheckedChanged;
        this.transparentTableLayoutPanel1.ColumnCount = 5;
        this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
        this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
        this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 82f));
        this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        this.transparentTableLayoutPanel1.Controls.Add(this.btnOk, 1, 0);
        this.transparentTableLayoutPanel1.Controls.Add(this.btnCancel, 3, 0);
        this.transparentTableLayoutPanel1.Dock = DockStyle.Bottom;
        this.transparentTableLayoutPanel1.Location = new Point(0, 286);
        this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
        this.transparentTableLayoutPanel1.RowCount = 1;
        this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.transparentTableLayoutPanel1.Size = new Size(405, 31);
        this.transparentTableLayoutPanel1.TabIndex = 19;
        this.btnOk.AccessibleRole = AccessibleRole.PushButton;
        this.btnOk.ColorTable = eButtonColor.Orange;
        this.btnOk.Location = new Point(211, 3);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new Size(74, 23);
        this.btnOk.Style = eDotNetBarStyle.VS2012;
        this.btnOk.TabIndex = 10;
        this.btnOk.Text = "&OK";
        this.btnOk.Click += this.btnOk_Click;
        this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
        this.btnCancel.ColorTable = eButtonColor.Orange;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(306, 3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(74, 23);
        this.btnCancel.Style = eDotNetBarStyle.VS2012;
        this.btnCancel.TabIndex = 11;
        this.btnCancel.Text = "&Cancel";
        this.btnCancel.Click += this.btnCancel_Click;
        this.checkBoxLogName.BackgroundStyle.Class = "";
        this.checkBoxLogName.BackgroundStyle.CornerType = eCornerType.Square;
        this.checkBoxLogName.Location = new Point(64, 167);
        this.checkBoxLogName.Name = "checkBoxLogName";
        this.checkBoxLogName.Size = new Size(84, 21);
        this.checkBoxLogName.Style = eDotNetBarStyle.VS2012;
        this.checkBoxLogName.TabIndex = 4;
        this.checkBoxLogName.Text = "Log Name";
        this.checkBoxLogName.CheckedChanged += this.checkBoxLogName_CheckedChanged;
        this.checkBoxEventId.BackgroundStyle.Class = "";
        this.checkBoxEventId.BackgroundStyle.CornerType = eCornerType.Square;
        this.checkBoxEventId.Location = new Point(64, 105);
        this.checkBoxEventId.Name = "checkBoxEventId";
        this.checkBoxEventId.Size = new Size(84, 23);
        this.checkBoxEventId.Style = eDotNetBarStyle.VS2012;
        this.checkBoxEventId.TabIndex = 0;
        this.checkBoxEventId.Text = "Event ID";
        this.checkBoxEventId.CheckedChanged += this.checkBoxEventId_CheckedChanged;
        this.checkBoxEventLevel.BackgroundStyle.Class = "";
        this.checkBoxEventLevel.BackgroundStyle.CornerType = eCornerType.Square;
        this.checkBoxEventLevel.Location = new Point(64, 196);
        this.checkBoxEventLevel.Name = "checkBoxEvnetLevel";
        this.checkBoxEventLevel.Size = new Size(84, 23);
        this.checkBoxEventLevel.Style = eDotNetBarStyle.VS2012;
        this.checkBoxEventLevel.TabIndex = 6;
        this.checkBoxEventLevel.Text = "Event Type";
        this.checkBoxEventLevel.CheckedChanged += this.checkBoxEventLevel_CheckedChanged;
        this.txtMessage.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.txtMessage.Border.Class = "TextBoxBorder";
        this.txtMessage.Border.CornerType = eCornerType.Square;
        this.txtMessage.Location = new Point(154, 228);
        this.txtMessage.Name = "txtMessage";
        this.txtMessage.Size = new Size(226, 20);
        this.txtMessage.TabIndex = 9;
        this.dropListEventLevel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.dropListEventLevel.DisplayMember = "Text";
        this.dropListEventLevel.DrawMode = DrawMode.OwnerDrawFixed;
        this.dropListEventLevel.DropDownStyle = ComboBoxStyle.DropDownList;
        this.dropListEventLevel.FormattingEnabled = true;
        this.dropListEventLevel.ItemHeight = 14;
        this.dropListEventLevel.Location = new Point(154, 197);
        this.dropListEventLevel.Name = "dropListEventLevel";
        this.dropListEventLevel.Size = new Size(226, 20);
        this.dropListEventLevel.Style = eDotNetBarStyle.VS2012;
        this.dropListEventLevel.TabIndex = 7;
        this.checkBoxMessage.BackgroundStyle.Class = "";
        this.checkBoxMessage.BackgroundStyle.CornerType = eCornerType.Square;
        this.checkBoxMessage.Location = new Point(64, 227);
        this.checkBoxMessage.Name = "checkBoxMessage";
        this.checkBoxMessage.Size = new Size(84, 23);
        this.checkBoxMessage.Style = eDotNetBarStyle.VS2012;
        this.checkBoxMessage.TabIndex = 8;
        this.checkBoxMessage.Text = "Message";
        this.checkBoxMessage.CheckedChanged += this.checkBoxMessage_CheckedChanged;
        this.panel1.BackColor = Color.White;
        this.panel1.BorderStyle = BorderStyle.FixedSingle;
        this.panel1.Controls.Add(this.lblDescription);
        this.panel1.Dock = DockStyle.Top;
        this.panel1.Location = new Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new Size(405, 81);
        this.panel1.TabIndex = 18;
        this.lblDescription.BackgroundStyle.Class = "";
        this.lblDescription.BackgroundStyle.CornerType = eCornerType.Square;
        this.lblDescription.Dock = DockStyle.Fill;
        this.lblDescription.Location = new Point(0, 0);
        this.lblDescription.Name = "lblDescription";
        this.lblDescription.PaddingLeft = 15;
        this.lblDescription.Size = new Size(403, 79);
        this.lblDescription.TabIndex = 0;
        this.lblDescription.Text = "Check the fields you would like to include in the filter, and set the value you want to ignore. All fields are exact match (ignores case). The 'Message' field supports the wild card '*'.";
        this.lblDescription.WordWrap = true;
        this.modalWindowEnabler.ContainerControl = this;
        base.AcceptButton = this.btnOk;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.btnCancel;
        base.ClientSize = new Size(405, 317);
        base.Controls.Add(this.panelEx1);
        this.DoubleBuffered = true;
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.Icon = (Icon)resources.GetObject("$this.Icon");
        base.Name = "EventLogFilterAddOrEditDialog";
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Event Log Filter Rule";
        ((ISupportInitialize)this.errorProvider).EndInit();
        this.panelEx1.ResumeLayout(false);
        this.transparentTableLayoutPanel1.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
}
