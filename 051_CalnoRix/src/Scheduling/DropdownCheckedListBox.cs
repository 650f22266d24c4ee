/*
 * Provides a checked list box for a drop-down, whose selection follows the mouse and some of whose
 * rows can be drawn differently. Items handed to DisableItem are kept in a list, and OnDrawItem
 * draws matching rows itself, leaving out the check-box glyph; all other rows use the normal
 * drawing. Adding to or clearing that list repaints the control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Scheduling;

class DropdownCheckedListBox : CheckedListBox
{
    readonly List<object> _disabledItems = new List<object>();

    public DropdownCheckedListBox()
    {
        SelectionMode = SelectionMode.One;
        HorizontalScrollbar = true;
        DoubleBuffered = true;
    }

    public void DisableItem(object item)
    {
        _disabledItems.Add(item);
        Refresh();
    }

    public void ClearDisabledItems()
    {
        _disabledItems.Clear();
        Refresh();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // The hovered row becomes selected so the highlight tracks the pointer as in a drop-down;
        // checking GetSelected first avoids setting an already selected row again.
        var index = IndexFromPoint(e.Location);
        if (index >= 0)
            if (GetSelected(index) == false)
                SetSelected(index, true);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (Items.Count > 0)
            if (_disabledItems.Contains(Items[e.Index].ToString()))
            {
                DrawDisabledItem(e);
                return;
            }

        base.OnDrawItem(e);
    }

    private void DrawDisabledItem(DrawItemEventArgs e)
    {
        var backColor = BackColor;
        var foreColor = ForeColor;
        if (SelectionMode != SelectionMode.None)
        {
            // Selected rows use the system highlight colours, other rows the colours the event
            // supplies.
            backColor = (e.State & DrawItemState.Selected) == DrawItemState.Selected
                ? SystemColors.Highlight
                : e.BackColor;
            foreColor = (e.State & DrawItemState.Selected) == DrawItemState.Selected
                ? SystemColors.HighlightText
                : e.ForeColor;
        }

        // Get check box size..
        Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.CheckedNormal);

        // The fill starts two pixels past the glyph's width, so the check-box area is left
        // undrawn.
        Rectangle rBack = new Rectangle(e.Bounds.X + glyphSize.Width + 2,
            e.Bounds.Y,
            e.Bounds.Width - glyphSize.Width,
            e.Bounds.Height);

        // Text sits one pixel inside the fill and two pixels shorter.
        Rectangle rText = new Rectangle(rBack.X + 1,
            rBack.Y,
            rBack.Width - 1,
            rBack.Height - 2);

        using (var sb = new SolidBrush(backColor))
            e.Graphics.FillRectangle(sb, rBack);

        TextRenderer.DrawText(e.Graphics,
            Items[e.Index].ToString(),
            Font,
            rText,
            foreColor,
            TextFormatFlags.NoPrefix);
    }
}
