// Stands in for LabelX, ButtonX, PanelEx and ExpandablePanel of the DotNetBar control library,
// built on Label, Button and Panel: they show their text, keep their values and raise the events
// of the Windows Forms controls; the DotNetBar styles are kept, and their plain colours applied.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public abstract class ShapeDescriptor { }

    public class RoundRectangleShapeDescriptor : ShapeDescriptor
    {
        public RoundRectangleShapeDescriptor() { }
        public RoundRectangleShapeDescriptor(int cornerSize) { TopLeft = TopRight = BottomLeft = BottomRight = cornerSize; }
        public RoundRectangleShapeDescriptor(int topLeft, int topRight, int bottomLeft, int bottomRight)
        { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
        public int TopLeft { get; set; }
        public int TopRight { get; set; }
        public int BottomLeft { get; set; }
        public int BottomRight { get; set; }
    }

    public class EllipticalShapeDescriptor : ShapeDescriptor { }

    internal static class Align
    {
        internal static ContentAlignment Content(StringAlignment horizontal, StringAlignment vertical)
        {
            int h = horizontal == StringAlignment.Near ? 0 : horizontal == StringAlignment.Center ? 1 : 2;
            int v = vertical == StringAlignment.Near ? 0 : vertical == StringAlignment.Center ? 1 : 2;
            return (ContentAlignment)(1 << (v * 4 + h));
        }
    }

    /// <summary>A label (LabelX) on Label.</summary>
    public class LabelX : Label
    {
        private StringAlignment _textAlignment = StringAlignment.Near;
        private StringAlignment _textLineAlignment = StringAlignment.Center;

        public LabelX()
        {
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public event MarkupLinkClickEventHandler MarkupLinkClick;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public bool WordWrap { get; set; }
        public Color SingleLineColor { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public int ImageTextSpacing { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;
        public bool EnableMarkup { get; set; } = true;

        public bool FontBold
        {
            get { return Font.Bold; }
            set { Font = new Font(Font, value ? Font.Style | FontStyle.Bold : Font.Style & ~FontStyle.Bold); }
        }

        public StringAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; TextAlign = Align.Content(_textAlignment, _textLineAlignment); }
        }

        public StringAlignment TextLineAlignment
        {
            get { return _textLineAlignment; }
            set { _textLineAlignment = value; TextAlign = Align.Content(_textAlignment, _textLineAlignment); }
        }

        public int PaddingLeft { get { return Padding.Left; } set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); } }
        public int PaddingTop { get { return Padding.Top; } set { Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); } }
        public int PaddingRight { get { return Padding.Right; } set { Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom); } }
        public int PaddingBottom { get { return Padding.Bottom; } set { Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, value); } }

        /// <summary>Raises MarkupLinkClick for a link of the label's markup.</summary>
        protected virtual void OnMarkupLinkClick(MarkupLinkClickEventArgs e) => MarkupLinkClick?.Invoke(this, e);
    }

    /// <summary>A button (ButtonX) on Button; its sub items open as a menu.</summary>
    public class ButtonX : Button
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private string _tooltip = "";
        private eImagePosition _imagePosition;

        public ButtonX()
        {
            SubItems = new SubItemsCollection(null);
        }

        public event EventHandler PopupOpen;

        private bool _checked;

        /// <summary>Whether the button shows as checked (pressed).</summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value ? 2 : 1;
                Invalidate();
            }
        }

        /// <summary>Lays the button out again (after its text or image changed) and repaints it.</summary>
        public void RecalcLayout()
        {
            PerformLayout();
            Invalidate();
        }

        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public ShapeDescriptor Shape { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public eButtonTextAlignment TextAlignment { get; set; }
        public Image PressedImage { get; set; }
        public Image DisabledImage { get; set; }
        public int ImageTextSpacing { get; set; }
        public Size ImageFixedSize { get; set; }
        public ePopupSide PopupSide { get; set; }
        public int SubItemsExpandWidth { get; set; }
        public bool AntiAlias { get; set; }
        public bool ThemeAware { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;
        public bool AutoExpandOnClick { get; set; }
        public AccessibleRole AccessibilityRole { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection SubItems { get; }

        public Color TextColor
        {
            get { return ForeColor; }
            set { if (!value.IsEmpty) ForeColor = value; }
        }

        public eImagePosition ImagePosition
        {
            get { return _imagePosition; }
            set
            {
                _imagePosition = value;
                TextImageRelation = value == eImagePosition.Top ? TextImageRelation.ImageAboveText
                    : value == eImagePosition.Right ? TextImageRelation.TextBeforeImage : TextImageRelation.ImageBeforeText;
            }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value ?? ""; _toolTip.SetToolTip(this, _tooltip); }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (SubItems.Count > 0) ShowSubItems();
        }

        private void ShowSubItems()
        {
            PopupOpenEventArgs args = new PopupOpenEventArgs();
            PopupOpen?.Invoke(this, args);
            if (args.Cancel) return;
            ContextMenuStrip menu = MenuBuilder.Build(SubItems);
            menu.Show(this, PopupSide == ePopupSide.Top ? new Point(0, -menu.Height) : new Point(0, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Builds a Windows Forms menu of items, whose clicks go to the items.</summary>
    internal static class MenuBuilder
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ToolStripItem, BaseItem> Shown = new System.Runtime.CompilerServices.ConditionalWeakTable<ToolStripItem, BaseItem>();

        /// <summary>The item a tool strip item shows, or null.</summary>
        internal static BaseItem ItemOf(ToolStripItem shown)
        {
            BaseItem item;
            return shown != null && Shown.TryGetValue(shown, out item) ? item : null;
        }

        /// <summary>Ties a tool strip item to the item it shows: its mouse buttons set the item's IsMouseDown.</summary>
        internal static void Bind(ToolStripItem shown, BaseItem item)
        {
            Shown.Remove(shown);
            Shown.Add(shown, item);
            ButtonItem button = item as ButtonItem;
            if (button == null) return;
            shown.MouseDown += (s, e) => button.IsMouseDown = true;
            shown.MouseUp += (s, e) => button.IsMouseDown = false;
            shown.MouseLeave += (s, e) => button.IsMouseDown = false;
        }

        internal static ContextMenuStrip Build(SubItemsCollection items)
        {
            MenuPanel menu = new MenuPanel();
            Fill(menu.Items, items);
            return menu;
        }

        internal static void Fill(ToolStripItemCollection target, SubItemsCollection items)
        {
            foreach (BaseItem item in items)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(ToolStripItemFor(item));
            }
        }

        internal static ToolStripItem ToolStripItemFor(BaseItem item)
        {
            ButtonItem button = item as ButtonItem;
            ControlContainerItem container = item as ControlContainerItem;
            ToolStripItem shown;
            if (container?.Control != null) shown = new ToolStripControlHost(container.Control) { Name = item.Name };
            else if (item is LabelItem) shown = new ToolStripLabel(item.Text) { Name = item.Name, Enabled = item.Enabled };
            else shown = MenuItemFor(item, button);
            Bind(shown, item);
            return shown;
        }

        private static ToolStripMenuItem MenuItemFor(BaseItem item, ButtonItem button)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, button?.Image) { Name = item.Name, Enabled = item.Enabled, ToolTipText = item.Tooltip };
            if (button != null) menuItem.Checked = button.Checked;
            Fill(menuItem.DropDownItems, item.SubItems);
            menuItem.Click += (s, e) => item.RaiseClick();
            return menuItem;
        }
    }

    /// <summary>The popup menu of items (MenuPanel) on ContextMenuStrip.</summary>
    public class MenuPanel : ContextMenuStrip
    {
        /// <summary>The item under the mouse (or chosen with the keys), or null.</summary>
        public BaseItem HotSubItem => MenuBuilder.ItemOf(Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Selected));
    }

    /// <summary>A panel (PanelEx) on Panel that draws its text and plain style colours.</summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; } = new ItemStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle StyleMouseOver { get; } = new ItemStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle StyleMouseDown { get; } = new ItemStyle();
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }
        public bool AntiAlias { get; set; }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Color back = Style.BackColor1.Color;
            if (back.IsEmpty || back.A == 0) { base.OnPaintBackground(e); return; }
            using (SolidBrush brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Style.Border != eBorderType.None)
            {
                Color border = Style.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : Style.BorderColor.Color;
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, border, ButtonBorderStyle.Solid);
            }
            if (string.IsNullOrEmpty(Text)) return;
            Color fore = Style.ForeColor.Color.IsEmpty ? ForeColor : Style.ForeColor.Color;
            using (StringFormat format = new StringFormat { Alignment = Style.Alignment, LineAlignment = StringAlignment.Center })
            using (SolidBrush brush = new SolidBrush(fore))
                e.Graphics.DrawString(Text, Style.Font ?? Font, brush, ClientRectangle, format);
        }
    }

    /// <summary>A panel with a title bar that collapses it (ExpandablePanel) on Panel; the title bar
    /// is a child panel (TitlePanel) across the top that paints the title text.</summary>
    public class ExpandablePanel : PanelEx
    {
        private const int TitleHeight = 26;
        private bool _expanded = true;
        private string _titleText = "";

        public ExpandablePanel()
        {
            Padding = new Padding(0, TitleHeight, 0, 0);
            TitlePanel = new PanelEx
            {
                Location = Point.Empty,
                Size = new Size(Width, TitleHeight),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            TitlePanel.Paint += TitlePanel_Paint;
            TitlePanel.MouseClick += TitlePanel_MouseClick;
            Controls.Add(TitlePanel);
        }

        /// <summary>The title bar.</summary>
        public PanelEx TitlePanel { get; }

        /// <summary>Whether a click on the title bar collapses or expands the panel.</summary>
        public bool ExpandOnTitleClick { get; set; } = true;

        public event ExpandChangeEventHandler ExpandedChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle TitleStyle { get; } = new ItemStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle TitleStyleMouseOver { get; } = new ItemStyle();
        public string TitleText
        {
            get { return _titleText; }
            set { _titleText = value ?? ""; TitlePanel.Invalidate(); }
        }
        public eCollapseDirection CollapseDirection { get; set; } = eCollapseDirection.BottomToTop;
        public bool HideControlsWhenCollapsed { get; set; }
        public Rectangle ExpandedBounds { get; set; }

        public bool Expanded
        {
            get { return _expanded; }
            set { SetExpanded(value, eEventSource.Code); }
        }

        private void SetExpanded(bool value, eEventSource source)
        {
            if (_expanded == value) return;
            if (!value) ExpandedBounds = Bounds;
            _expanded = value;
            bool horizontal = CollapseDirection == eCollapseDirection.LeftToRight || CollapseDirection == eCollapseDirection.RightToLeft;
            if (!value)
            {
                if (horizontal) Width = TitleHeight; else Height = TitleHeight;
            }
            else if (!ExpandedBounds.IsEmpty)
            {
                if (horizontal) Width = ExpandedBounds.Width; else Height = ExpandedBounds.Height;
            }
            if (HideControlsWhenCollapsed) foreach (Control c in Controls) if (c != TitlePanel) c.Visible = value;
            ExpandedChanged?.Invoke(this, new ExpandedChangeEventArgs(source, value));
            Invalidate();
        }

        private void TitlePanel_MouseClick(object sender, MouseEventArgs e)
        {
            if (ExpandOnTitleClick) SetExpanded(!_expanded, eEventSource.Mouse);
        }

        private void TitlePanel_Paint(object sender, PaintEventArgs e)
        {
            Rectangle title = TitlePanel.ClientRectangle;
            Color back = TitleStyle.BackColor1.Color.IsEmpty ? SystemColors.ActiveCaption : TitleStyle.BackColor1.Color;
            Color fore = TitleStyle.ForeColor.Color.IsEmpty ? SystemColors.ActiveCaptionText : TitleStyle.ForeColor.Color;
            using (SolidBrush brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, title);
            TextRenderer.DrawText(e.Graphics, TitleText, TitleStyle.Font ?? Font, title, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
