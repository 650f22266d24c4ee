// Stands in for the editing controls of the DotNetBar control library (namespace
// DevComponents.DotNetBar.Controls), built on CheckBox, TextBox, ComboBox, GroupBox, ProgressBar,
// TrackBar, ListView and DataGridView: they show their text and rows, keep their values and raise
// their events; the DotNetBar styles are kept.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public delegate void CheckBoxXChangeEventHandler(object sender, CheckBoxXChangeEventArgs e);

    public class CheckBoxXChangeEventArgs : EventArgs
    {
        public CheckBoxXChangeEventArgs(CheckBoxX newChecked, CheckBoxX oldChecked, eEventSource eventSource)
        {
            NewChecked = newChecked;
            OldChecked = oldChecked;
            EventSource = eventSource;
        }
        public CheckBoxX NewChecked { get; }
        public CheckBoxX OldChecked { get; }
        public eEventSource EventSource { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>A check box or, with CheckBoxStyle RadioButton, a radio button of its parent's group (CheckBoxX).</summary>
    public class CheckBoxX : CheckBox
    {
        private eEventSource _source = eEventSource.Code;

        public event CheckBoxXChangeEventHandler CheckedChangedEx;
        public event CheckBoxXChangeEventHandler CheckedChanging;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public eCheckBoxStyle CheckBoxStyle { get; set; }
        public object CheckValue { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;

        public Color TextColor
        {
            get { return ForeColor; }
            set { if (!value.IsEmpty) ForeColor = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            _source = eEventSource.Mouse;
            try
            {
                if (CheckBoxStyle == eCheckBoxStyle.RadioButton && AutoCheck)
                {
                    // A radio button is checked by a click and unchecked only by its group.
                    if (!Checked) Checked = true;
                    base.OnClick(EventArgs.Empty);
                    return;
                }
                base.OnClick(e);
            }
            finally { _source = eEventSource.Code; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            CheckBoxX other = null;
            if (Checked && CheckBoxStyle == eCheckBoxStyle.RadioButton && Parent != null)
            {
                foreach (Control c in Parent.Controls)
                {
                    CheckBoxX box = c as CheckBoxX;
                    if (box != null && box != this && box.CheckBoxStyle == eCheckBoxStyle.RadioButton && box.Checked)
                    {
                        other = box;
                        box.Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
            CheckedChangedEx?.Invoke(this, new CheckBoxXChangeEventArgs(Checked ? this : other, Checked ? other : this, _source));
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            CheckedChanging?.Invoke(this, new CheckBoxXChangeEventArgs(this, null, _source));
            base.OnCheckStateChanged(e);
        }
    }

    /// <summary>The button that a text box may show at its right (TextBoxX.ButtonCustom).</summary>
    public class InputButtonSettings
    {
        public bool Visible { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; } = true;
        public Image Image { get; set; }
        public string Text { get; set; } = "";
        public eShortcut Shortcut { get; set; }
    }

    /// <summary>A text box with a watermark (TextBoxX) on TextBox.</summary>
    public class TextBoxX : TextBox
    {
        public event EventHandler ButtonCustomClick;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Border { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public InputButtonSettings ButtonCustom { get; } = new InputButtonSettings();
        public Color DisabledBackColor { get; set; }
        public bool PreventEnterBeep { get; set; }
        public string WatermarkText { get; set; } = "";
        public Color WatermarkColor { get; set; } = SystemColors.GrayText;
        public Font WatermarkFont { get; set; }
        public eWatermarkBehavior WatermarkBehavior { get; set; }
        public ContentAlignment WatermarkImageAlignment { get; set; }
        public Color FocusHighlightColor { get; set; }
        public bool FocusHighlightEnabled { get; set; }

        /// <summary>Raises ButtonCustomClick, as a click on the custom button does.</summary>
        public void PerformButtonCustomClick() => ButtonCustomClick?.Invoke(this, EventArgs.Empty);

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (PreventEnterBeep && e.KeyChar == '\r' && !Multiline) e.Handled = true;
            base.OnKeyPress(e);
        }
    }

    /// <summary>A combo box (ComboBoxEx) on ComboBox.</summary>
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        public string WatermarkText { get; set; } = "";
        public bool FocusCuesEnabled { get; set; } = true;
        public Color DisabledBackColor { get; set; }
        public Color DisabledForeColor { get; set; }
    }

    /// <summary>A titled group of controls (GroupPanel) on GroupBox.</summary>
    public class GroupPanel : GroupBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Style { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }
        public bool DrawTitleBox { get; set; } = true;
        public bool AutoScroll { get; set; }
    }

    /// <summary>A busy or progress indicator (CircularProgress) on ProgressBar.</summary>
    public class CircularProgress : ProgressBar
    {
        private bool _isRunning;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public new eDotNetBarStyle Style { get; set; }
        public eCircularProgressType ProgressBarType { get; set; }
        public Color ProgressColor { get; set; }
        public Color PieBorderDark { get; set; }
        public Color SpokeBorderDark { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;

        /// <summary>While running, the bar moves without a value.</summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                _isRunning = value;
                base.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
            }
        }
    }

    /// <summary>A progress bar (ProgressBarX) on ProgressBar.</summary>
    public class ProgressBarX : ProgressBar
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        [Browsable(true)]
        public override string Text { get { return base.Text; } set { base.Text = value; } }
    }

    /// <summary>A slider with a label (Slider) on TrackBar.</summary>
    public class Slider : TrackBar
    {
        public Slider()
        {
            Maximum = 100;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;
        public bool LabelVisible { get; set; } = true;
        public int LabelWidth { get; set; }
        public eSliderLabelPosition LabelPosition { get; set; }

        public eOrientation SliderOrientation
        {
            get { return Orientation == Orientation.Vertical ? eOrientation.Vertical : eOrientation.Horizontal; }
            set { Orientation = value == eOrientation.Vertical ? Orientation.Vertical : Orientation.Horizontal; }
        }

        [Browsable(true)]
        public override string Text { get { return base.Text; } set { base.Text = value; } }
    }

    /// <summary>A list view (ListViewEx) on ListView.</summary>
    public class ListViewEx : ListView
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Border { get; } = new ElementStyle();
    }

    /// <summary>An on/off switch (SwitchButton) on CheckBox; its Value is the box's state.</summary>
    public class SwitchButton : CheckBox
    {
        public SwitchButton()
        {
            AutoCheck = false;
            Appearance = Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
            UpdateText();
        }

        public event EventHandler ValueChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public string OnText { get; set; } = "ON";
        public string OffText { get; set; } = "OFF";
        public Color OnBackColor { get; set; }
        public Color OffBackColor { get; set; }
        public Color OnTextColor { get; set; }
        public Color OffTextColor { get; set; }
        public int SwitchWidth { get; set; } = 28;

        public bool Value
        {
            get { return Checked; }
            set { Checked = value; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            UpdateText();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateText() => Text = Checked ? OnText : OffText;
    }

    /// <summary>A grid (DataGridViewX) on DataGridView.</summary>
    public class DataGridViewX : DataGridView
    {
    }

    /// <summary>A button cell (DataGridViewButtonXCell) on DataGridViewButtonCell.</summary>
    public class DataGridViewButtonXCell : DataGridViewButtonCell
    {
    }

    /// <summary>A column of buttons (DataGridViewButtonXColumn) on DataGridViewButtonColumn.</summary>
    public class DataGridViewButtonXColumn : DataGridViewButtonColumn
    {
        public DataGridViewButtonXColumn()
        {
            CellTemplate = new DataGridViewButtonXCell();
            UseColumnTextForButtonValue = true;
        }

        public Image Image { get; set; }
        public Size ImageFixedSize { get; set; }
        public eButtonColor ColorTable { get; set; }
    }
}
