// Stands in for the input editors of the DotNetBar control library (namespace
// DevComponents.Editors): IntegerInput on NumericUpDown, and the ComboItem of its combo boxes.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.Editors
{
    /// <summary>An item of a combo box: its text, value and image.</summary>
    public class ComboItem : Component
    {
        public ComboItem() { }
        public ComboItem(string text) { Text = text; }
        public string Text { get; set; } = "";
        public object Value { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>An integer input (IntegerInput) on NumericUpDown.</summary>
    public class IntegerInput : NumericUpDown
    {
        public IntegerInput()
        {
            base.Minimum = int.MinValue;
            base.Maximum = int.MaxValue;
            DecimalPlaces = 0;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public bool ShowUpDown { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DevComponents.DotNetBar.Controls.InputButtonSettings ButtonFreeText { get; } = new DevComponents.DotNetBar.Controls.InputButtonSettings();

        public new int Value
        {
            get { return (int)base.Value; }
            set { base.Value = Math.Max(base.Minimum, Math.Min(base.Maximum, value)); }
        }

        public int MinValue
        {
            get { return (int)base.Minimum; }
            set { base.Minimum = value; }
        }

        public int MaxValue
        {
            get { return (int)base.Maximum; }
            set { base.Maximum = value; }
        }

        public new int Increment
        {
            get { return (int)base.Increment; }
            set { base.Increment = value; }
        }
    }
}
