// Stands in for the tab controls of the DotNetBar control library (SuperTabControl, TabControl,
// their panels and items), built on the Windows Forms TabControl and TabPage: each item's panel is
// a page, shown in the order and visibility of the control's Tabs; selection raises
// SelectedTabChanged.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Rendering;

namespace DevComponents.DotNetBar
{
    public enum ImageAlignment { Default, MiddleLeft, MiddleCenter, MiddleRight }

    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs
    {
        public SuperTabStripSelectedTabChangedEventArgs(BaseItem oldValue, BaseItem newValue, eEventSource eventSource)
        {
            OldValue = oldValue;
            NewValue = newValue;
            EventSource = eventSource;
        }
        public BaseItem OldValue { get; }
        public BaseItem NewValue { get; }
        public eEventSource EventSource { get; }
    }

    /// <summary>A tab: an item whose attached control is the page shown when it is selected.</summary>
    public class TabItemBase : BaseItem
    {
        private Control _attached;

        public TabItemBase()
        {
            TextChanged += (s, e) => { if (_attached != null) _attached.Text = Text; };
        }

        public Image Image { get; set; }
        public bool IsSelected => (_attached?.Parent as TabControlBase)?.SelectedPage == _attached && _attached != null;

        public Control AttachedControl
        {
            get { return _attached; }
            set
            {
                _attached = value;
                if (_attached == null) return;
                _attached.Text = Text;
                ITabPanel panel = _attached as ITabPanel;
                if (panel != null && panel.Item != this) panel.Item = this;
            }
        }
    }

    internal interface ITabPanel
    {
        TabItemBase Item { get; set; }
    }

    /// <summary>The Windows Forms TabControl that shows the pages of its Tabs.</summary>
    public class TabControlBase : System.Windows.Forms.TabControl
    {
        private int _wantedIndex = -1;
        private bool _syncing;
        private TabItemBase _lastSelected;

        public TabControlBase()
        {
            Tabs = new SubItemsCollection(null);
            Tabs.Changed += (s, e) => SyncPages();
            Tabs.ItemChanged += (s, e) => SyncPages();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Tabs { get; }
        public Font TabFont { get; set; }
        public Font SelectedTabFont { get; set; }
        public bool TabsVisible { get; set; } = true;

        internal TabPage SelectedPage => base.SelectedTab;

        internal TabItemBase SelectedItem
        {
            get { return (base.SelectedTab as ITabPanel)?.Item; }
            set
            {
                if (value?.AttachedControl is TabPage page && TabPages.Contains(page)) base.SelectedTab = page;
            }
        }

        /// <summary>The index of the selected item in Tabs.</summary>
        public int SelectedTabIndex
        {
            get { TabItemBase item = SelectedItem; return item == null ? _wantedIndex : Tabs.IndexOf(item); }
            set
            {
                _wantedIndex = value;
                if (value >= 0 && value < Tabs.Count) SelectedItem = Tabs[value] as TabItemBase;
            }
        }

        internal void SyncPages()
        {
            if (_syncing || Tabs.Count == 0) return;
            TabPage[] wanted = Tabs.OfType<TabItemBase>().Where(t => t.Visible).Select(t => t.AttachedControl).OfType<TabPage>().ToArray();
            if (TabPages.Cast<TabPage>().SequenceEqual(wanted)) return;
            _syncing = true;
            try
            {
                TabPage selected = base.SelectedTab;
                SuspendLayout();
                TabPages.Clear();
                TabPages.AddRange(wanted);
                ResumeLayout();
                if (selected != null && wanted.Contains(selected)) base.SelectedTab = selected;
                else if (_wantedIndex >= 0 && _wantedIndex < Tabs.Count && (Tabs[_wantedIndex] as TabItemBase)?.AttachedControl is TabPage p && wanted.Contains(p)) base.SelectedTab = p;
            }
            finally { _syncing = false; }
            RaiseIfChanged(eEventSource.Code);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!_syncing) RaiseIfChanged(Focused ? eEventSource.Mouse : eEventSource.Code);
        }

        private void RaiseIfChanged(eEventSource source)
        {
            TabItemBase now = SelectedItem;
            if (now == _lastSelected) return;
            TabItemBase old = _lastSelected;
            _lastSelected = now;
            OnSelectedTabChanged(old, now, source);
        }

        internal virtual void OnSelectedTabChanged(TabItemBase oldItem, TabItemBase newItem, eEventSource source) { }

        public void SelectPreviousTab()
        {
            if (SelectedIndex > 0) SelectedIndex--;
        }
    }

    /// <summary>The control box of a super tab strip (its menu and close boxes).</summary>
    public class SuperTabControlBox : BaseItem
    {
        public BaseItem MenuBox { get; } = new BaseItem();
        public BaseItem CloseBox { get; } = new BaseItem();
    }

    /// <summary>The tab strip of a SuperTabControl: a control of its own, whose tabs and selected
    /// tab are the owner's.</summary>
    public class SuperTabStrip : Control
    {
        internal SuperTabStrip(SuperTabControl owner) { Owner = owner; }
        public SuperTabControl Owner { get; }
        public SubItemsCollection Tabs => Owner.Tabs;
        public SuperTabItem SelectedTab => Owner.SelectedTab;
        /// <summary>Whether selecting a tab also selects (focuses) its attached panel.</summary>
        public bool AutoSelectAttachedControl { get; set; } = true;
    }

    /// <summary>Tabs of panels (SuperTabControl) on TabControl.</summary>
    public class SuperTabControl : TabControlBase
    {
        public SuperTabControl() { TabStrip = new SuperTabStrip(this); }

        public event EventHandler<SuperTabStripSelectedTabChangedEventArgs> SelectedTabChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();
        public SuperTabStrip TabStrip { get; }
        public bool ReorderTabsEnabled { get; set; }
        public bool AutoCloseTabs { get; set; }
        public bool CloseButtonOnTabsAlwaysDisplayed { get; set; }
        public Size FixedTabSize { get; set; }
        public SuperTabColorTable TabStripColor { get; set; }
        public eSuperTabStyle TabStyle { get; set; }
        /// <summary>How the tabs are laid out; kept, the TabControl lays out its own.</summary>
        public eSuperTabLayoutType TabLayoutType { get; set; }

        public eTabStripAlignment TabAlignment
        {
            get { return Alignment == System.Windows.Forms.TabAlignment.Left ? eTabStripAlignment.Left : eTabStripAlignment.Top; }
            set { Alignment = value == eTabStripAlignment.Left ? System.Windows.Forms.TabAlignment.Left : System.Windows.Forms.TabAlignment.Top; }
        }

        public new SuperTabItem SelectedTab
        {
            get { return SelectedItem as SuperTabItem; }
            set { SelectedItem = value; }
        }

        internal override void OnSelectedTabChanged(TabItemBase oldItem, TabItemBase newItem, eEventSource source) =>
            SelectedTabChanged?.Invoke(this, new SuperTabStripSelectedTabChangedEventArgs(oldItem, newItem, source));
    }

    /// <summary>The page of a SuperTabItem (SuperTabControlPanel) on TabPage.</summary>
    public class SuperTabControlPanel : TabPage, ITabPanel
    {
        private TabItemBase _item;
        public bool ThemeAware { get; set; }

        public SuperTabItem TabItem
        {
            get { return _item as SuperTabItem; }
            set { ((ITabPanel)this).Item = value; }
        }

        TabItemBase ITabPanel.Item
        {
            get { return _item; }
            set { _item = value; if (value != null && value.AttachedControl != this) value.AttachedControl = this; }
        }
    }

    /// <summary>A tab of a SuperTabControl.</summary>
    public class SuperTabItem : TabItemBase
    {
        public SuperTabItemColorTable TabColor { get; set; }
        public ImageAlignment ImageAlignment { get; set; }
        public bool CloseButtonVisible { get; set; } = true;

        /// <summary>The tab's header rectangle on its control; empty while the tab is on none.</summary>
        public Rectangle DisplayRectangle
        {
            get
            {
                TabControlBase control = AttachedControl?.Parent as TabControlBase;
                int index = control == null ? -1 : control.TabPages.IndexOf((TabPage)AttachedControl);
                return index < 0 ? Rectangle.Empty : control.GetTabRect(index);
            }
        }

        public bool IsMouseOver
        {
            get
            {
                Control control = AttachedControl?.Parent;
                return control != null && DisplayRectangle.Contains(control.PointToClient(Control.MousePosition));
            }
        }
    }

    /// <summary>The colours of a DotNetBar TabControl's tabs and panels.</summary>
    public class TabColorScheme
    {
        public Color TabBackground { get; set; }
        public Color TabBackground2 { get; set; }
        public int TabBackgroundGradientAngle { get; set; }
        public Color TabBorder { get; set; }
        public Color TabItemBackground { get; set; }
        public Color TabItemBackground2 { get; set; }
        public int TabItemBackgroundGradientAngle { get; set; }
        public Color TabItemBorder { get; set; }
        public Color TabItemBorderDark { get; set; }
        public Color TabItemBorderLight { get; set; }
        public Color TabItemHotBackground { get; set; }
        public Color TabItemHotBackground2 { get; set; }
        public int TabItemHotBackgroundGradientAngle { get; set; }
        public Color TabItemHotBorder { get; set; }
        public Color TabItemHotBorderDark { get; set; }
        public Color TabItemHotBorderLight { get; set; }
        public Color TabItemSelectedBackground { get; set; }
        public Color TabItemSelectedBackground2 { get; set; }
        public int TabItemSelectedBackgroundGradientAngle { get; set; }
        public Color TabItemSelectedBorder { get; set; }
        public Color TabItemSelectedBorderDark { get; set; }
        public Color TabItemSelectedBorderLight { get; set; }
        public Color TabItemSeparator { get; set; }
        public Color TabItemSeparatorShade { get; set; }
        public Color TabPanelBackground { get; set; }
        public Color TabPanelBackground2 { get; set; }
        public int TabPanelBackgroundGradientAngle { get; set; }
        public Color TabPanelBorder { get; set; }
    }

    /// <summary>Tabs of panels (DotNetBar TabControl) on the Windows Forms TabControl.</summary>
    public class TabControl : TabControlBase
    {
        public event EventHandler SelectedTabChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabColorScheme ColorScheme { get; } = new TabColorScheme();
        public bool CanReorderTabs { get; set; }
        public bool ShowFocusRectangle { get; set; }
        public bool ControlTabNavigationEnabled { get; set; } = true;
        public bool KeyboardNavigationEnabled { get; set; } = true;
        public eTabLayoutType TabLayoutType { get; set; }

        public new TabItem SelectedTab
        {
            get { return SelectedItem as TabItem; }
            set { SelectedItem = value; }
        }

        internal override void OnSelectedTabChanged(TabItemBase oldItem, TabItemBase newItem, eEventSource source) =>
            SelectedTabChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The page of a TabItem (TabControlPanel) on TabPage.</summary>
    public class TabControlPanel : TabPage, ITabPanel
    {
        private TabItemBase _item;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; } = new ItemStyle();
        public Color DisabledBackColor { get; set; }
        public Color CanvasColor { get; set; }

        public TabItem TabItem
        {
            get { return _item as TabItem; }
            set { ((ITabPanel)this).Item = value; }
        }

        TabItemBase ITabPanel.Item
        {
            get { return _item; }
            set { _item = value; if (value != null && value.AttachedControl != this) value.AttachedControl = this; }
        }
    }

    /// <summary>A tab of a DotNetBar TabControl.</summary>
    public class TabItem : TabItemBase
    {
        public TabItem() { }
        public TabItem(IContainer container) { container?.Add(this); }
        public Color BorderColor { get; set; }
        public Color DarkBorderColor { get; set; }
        public Color LightBorderColor { get; set; }
    }
}
