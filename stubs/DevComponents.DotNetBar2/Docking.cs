// Stands in for the docking and bar controls of the DotNetBar control library (DotNetBarManager,
// DockSite, Bar, RibbonBar, DockContainerItem, PanelDockContainer, document containers), built on
// Panel, ContainerControl and ToolStrip: a bar shows its items as tool strip items and the control of its selected
// dock item; the docking layout itself is kept, not acted on.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Keeps the dock sites of a form (DotNetBarManager).</summary>
    public class DotNetBarManager : Component
    {
        public delegate void PopupOpenEventHandler(object sender, PopupOpenEventArgs e);

        public DotNetBarManager() { }
        public DotNetBarManager(IContainer container) { container?.Add(this); }

        /// <summary>The shortcuts the manager passes on to the bars' items; kept, the stand-in dispatches none itself.</summary>
        public System.Collections.Generic.List<eShortcut> AutoDispatchShortcuts { get; } = new System.Collections.Generic.List<eShortcut>();
        public bool EnableFullSizeDock { get; set; }
        public string LicenseKey { get; set; }
        public Form ParentForm { get; set; }
        public UserControl ParentUserControl { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public DockSite TopDockSite { get; set; }
        public DockSite BottomDockSite { get; set; }
        public DockSite LeftDockSite { get; set; }
        public DockSite RightDockSite { get; set; }
        public DockSite FillDockSite { get; set; }
        public DockSite ToolbarTopDockSite { get; set; }
        public DockSite ToolbarBottomDockSite { get; set; }
        public DockSite ToolbarLeftDockSite { get; set; }
        public DockSite ToolbarRightDockSite { get; set; }
    }

    /// <summary>A part of a dock site's layout.</summary>
    public abstract class DocumentBaseContainer { }

    /// <summary>A bar placed in a dock site's layout with its size.</summary>
    public class DocumentBarContainer : DocumentBaseContainer
    {
        public DocumentBarContainer(Bar bar, int width, int height) { Bar = bar; LayoutBounds = new Size(width, height); }
        public Bar Bar { get; }
        public Size LayoutBounds { get; }
    }

    /// <summary>The layout of a dock site.</summary>
    public class DocumentDockContainer : DocumentBaseContainer
    {
        public DocumentDockContainer() { Documents = new DocumentBaseContainer[0]; }
        public DocumentDockContainer(DocumentBaseContainer[] documents, eOrientation orientation) { Documents = documents; Orientation = orientation; }
        public DocumentBaseContainer[] Documents { get; }
        public eOrientation Orientation { get; }
    }

    /// <summary>An edge of a form where bars dock (DockSite) on Panel.</summary>
    public class DockSite : Panel
    {
        public DocumentDockContainer DocumentDockContainer { get; set; }
    }

    /// <summary>A bar (Bar) on ContainerControl: a tool strip of its items, and the control of its dock item.</summary>
    public class Bar : ContainerControl
    {
        private readonly ToolStrip _strip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };

        public Bar()
        {
            Items = new SubItemsCollection(null);
            Items.Changed += (s, e) => Rebuild();
            Items.ItemChanged += (s, e) => Rebuild();
            Controls.Add(_strip);
        }

        public Bar(string text) : this() { Text = text; }

        public event CancelEventHandler BeforeAutoHideHidden;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Items { get; }
        public ImageList Images { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eBarType BarType { get; set; }
        public bool CanAutoHide { get; set; }
        public bool CanCustomize { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool AutoHide { get; set; }
        public eDockSide DockSide { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public bool EqualButtonSize { get; set; }
        public int PaddingTop { get; set; }
        public bool ThemeAware { get; set; }
        public bool AutoSyncBarCaption { get; set; }
        public bool CloseSingleTab { get; set; }
        public eBorderType DockedBorderStyle { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public eLayoutType LayoutType { get; set; }
        public int ItemSpacing { get; set; }

        [Browsable(true)]
        public override string Text { get { return base.Text; } set { base.Text = value; } }

        /// <summary>Asks the handlers whether the auto-hidden bar may hide.</summary>
        protected bool OnBeforeAutoHideHidden()
        {
            CancelEventArgs e = new CancelEventArgs();
            BeforeAutoHideHidden?.Invoke(this, e);
            return !e.Cancel;
        }

        private void Rebuild()
        {
            _strip.Items.Clear();
            foreach (BaseItem item in Items)
            {
                if (!item.Visible) continue;
                DockContainerItem dock = item as DockContainerItem;
                if (dock != null)
                {
                    ToolStripButton tab = new ToolStripButton(dock.Text) { Name = dock.Name };
                    tab.Click += (s, e) => ShowDockItem(dock);
                    _strip.Items.Add(tab);
                    continue;
                }
                if (item.BeginGroup && _strip.Items.Count > 0) _strip.Items.Add(new ToolStripSeparator());
                ToolStripItem ts = MenuBuilder.ToolStripItemFor(item);
                if (ts is ToolStripMenuItem menuItem && menuItem.DropDownItems.Count == 0)
                {
                    ToolStripButton button = new ToolStripButton(item.Text, menuItem.Image) { Name = item.Name, Enabled = item.Enabled, Checked = menuItem.Checked, ToolTipText = item.Tooltip };
                    button.Click += (s, e) => item.RaiseClick();
                    MenuBuilder.Bind(button, item);
                    ts = button;
                }
                _strip.Items.Add(ts);
            }
            DockContainerItem first = Items.OfType<DockContainerItem>().FirstOrDefault(d => d.Visible);
            if (first != null) ShowDockItem(first);
        }

        private void ShowDockItem(DockContainerItem item)
        {
            foreach (DockContainerItem other in Items.OfType<DockContainerItem>())
                if (other.Control != null) other.Control.Visible = other == item;
            if (item.Control != null)
            {
                if (item.Control.Parent != this) Controls.Add(item.Control);
                item.Control.Dock = DockStyle.Fill;
                item.Control.BringToFront();
            }
        }
    }

    /// <summary>An item of a dock bar whose control is shown when it is selected.</summary>
    public class DockContainerItem : BaseItem
    {
        public DockContainerItem() { }
        public DockContainerItem(string name, string text) { Name = name; Text = text; }
        public Image Image { get; set; }
        public Control Control { get; set; }
    }

    /// <summary>The panel of a dock item (PanelDockContainer) on PanelEx.</summary>
    public class PanelDockContainer : PanelEx { }

    /// <summary>The ribbon of a form (RibbonControl): its tabs, the one selected, and whether it is expanded.</summary>
    public class RibbonControl : ContainerControl
    {
        private RibbonTabItem _selectedRibbonTabItem;

        public bool Expanded { get; set; } = true;
        public bool UseCustomizeDialog { get; set; } = true;
        public bool EnableQatPlacement { get; set; } = true;

        public RibbonTabItem SelectedRibbonTabItem
        {
            get { return _selectedRibbonTabItem; }
            set
            {
                if (_selectedRibbonTabItem != null) _selectedRibbonTabItem.Checked = false;
                _selectedRibbonTabItem = value;
                if (value != null) value.Checked = true;
            }
        }
    }

    /// <summary>A group of items with a title (RibbonBar) on Bar.</summary>
    public class RibbonBar : Bar
    {
        public string LicenseKey { get; set; }
        public bool AutoOverflowEnabled { get; set; }
        public bool BackgroundHoverEnabled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundMouseOverStyle { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle TitleStyleMouseOver { get; } = new ElementStyle();
        public bool TitleVisible { get; set; } = true;
        public bool ContainerControlProcessDialogKey { get; set; }
        public bool DragDropSupport { get; set; }

        /// <summary>The item shown at a point of the bar (in its client coordinates), or null.</summary>
        public BaseItem HitTest(int x, int y)
        {
            foreach (Control control in Controls)
            {
                ToolStrip strip = control as ToolStrip;
                if (strip == null || !strip.Visible || !strip.Bounds.Contains(x, y)) continue;
                return MenuBuilder.ItemOf(strip.GetItemAt(x - strip.Left, y - strip.Top));
            }
            return null;
        }
    }

    /// <summary>The strip of a ribbon's tabs (RibbonStrip) on ToolStrip.</summary>
    public class RibbonStrip : ToolStrip { }
}
