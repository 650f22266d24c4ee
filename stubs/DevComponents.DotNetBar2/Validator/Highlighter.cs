// Stands in for the Highlighter of the DotNetBar control library (namespace
// DevComponents.DotNetBar.Validator): it marks a control by a coloured border drawn on its parent.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Validator
{
    public enum eHighlightColor { None, Red, Blue, Green, Orange, Custom }

    /// <summary>Highlights controls with a coloured border (Highlighter).</summary>
    [ProvideProperty("HighlightColor", typeof(Control))]
    public class Highlighter : Component, IExtenderProvider
    {
        private readonly Dictionary<Control, eHighlightColor> _colors = new Dictionary<Control, eHighlightColor>();
        private readonly Dictionary<Control, string> _members = new Dictionary<Control, string>();

        public Highlighter() { }
        public Highlighter(IContainer container) { container?.Add(this); }

        public string LicenseKey { get; set; }
        public Control ContainerControl { get; set; }

        public bool CanExtend(object extendee) => extendee is Control;

        public eHighlightColor GetHighlightColor(Control control)
        {
            eHighlightColor color;
            return _colors.TryGetValue(control, out color) ? color : eHighlightColor.None;
        }

        public void SetHighlightColor(Control control, eHighlightColor color)
        {
            bool had = _colors.ContainsKey(control);
            _colors[control] = color;
            if (control.Parent == null) return;
            if (!had) control.Parent.Paint += ParentPaint;
            control.Parent.Invalidate();
        }

        public void SetValidationMember(Control control, string member) => _members[control] = member;

        private void ParentPaint(object sender, PaintEventArgs e)
        {
            foreach (KeyValuePair<Control, eHighlightColor> entry in _colors)
            {
                if (entry.Key.Parent != sender || entry.Value == eHighlightColor.None || !entry.Key.Visible) continue;
                Color color = entry.Value == eHighlightColor.Red ? Color.Red : entry.Value == eHighlightColor.Blue ? Color.Blue
                    : entry.Value == eHighlightColor.Green ? Color.Green : Color.Orange;
                Rectangle r = entry.Key.Bounds;
                r.Inflate(2, 2);
                using (Pen pen = new Pen(color, 2)) e.Graphics.DrawRectangle(pen, r);
            }
        }
    }
}
