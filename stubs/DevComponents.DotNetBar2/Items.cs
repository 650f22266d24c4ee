// Stands in for the items of the DotNetBar control library (BaseItem, ButtonItem, LabelItem, ...):
// components that a bar, a tab strip or a menu shows. They keep their values and raise Click,
// CheckedChanged and ValueChanged; the stand-in bars show them as tool strip items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);
    public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string name, string href) { Name = name; HRef = href; }
        public string Name { get; }
        public string HRef { get; }
    }

    public class ExpandedChangeEventArgs : EventArgs
    {
        public ExpandedChangeEventArgs(eEventSource source, bool newExpandedState) { EventSource = source; NewExpandedState = newExpandedState; }
        public eEventSource EventSource { get; }
        public bool NewExpandedState { get; }
    }

    public class PopupOpenEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>A combo box item: a list of items, one of them selected.</summary>
    public class ComboBoxItem : BaseItem
    {
        private object _selectedItem;

        public ComboBoxItem() { }
        public ComboBoxItem(string name, string text) { Name = name; Text = text; }

        /// <summary>Raised when another item is selected.</summary>
        public event EventHandler SelectedIndexChanged;

        public IList Items { get; } = new ArrayList();

        /// <summary>The selected item (one of Items, or null); setting another raises SelectedIndexChanged.</summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value != null && !Items.Contains(value)) return;
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                OnChanged();
            }
        }
    }

    /// <summary>The sub items of an item or the items of a bar.</summary>
    public class SubItemsCollection : CollectionBase
    {
        private readonly BaseItem _owner;
        internal event EventHandler Changed;
        internal event EventHandler ItemChanged;

        public SubItemsCollection(BaseItem owner) { _owner = owner; }

        private void OnItemChanged(object sender, EventArgs e) => ItemChanged?.Invoke(sender, e);

        public BaseItem this[int index] => (BaseItem)List[index];
        public BaseItem this[string name]
        {
            get { foreach (BaseItem item in List) if (item.Name == name) return item; return null; }
        }

        public int Add(BaseItem item) => List.Add(item);
        public void AddRange(BaseItem[] items) { foreach (BaseItem item in items) List.Add(item); }
        public void Insert(int index, BaseItem item) => List.Insert(index, item);
        public void Remove(BaseItem item) => List.Remove(item);
        public bool Contains(BaseItem item) => List.Contains(item);
        public bool Contains(string name) => this[name] != null;
        public int IndexOf(BaseItem item) => List.IndexOf(item);

        protected override void OnInsertComplete(int index, object value)
        {
            ((BaseItem)value).Parent = _owner;
            ((BaseItem)value).Changed += OnItemChanged;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((BaseItem)value).Parent = null;
            ((BaseItem)value).Changed -= OnItemChanged;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnClear()
        {
            foreach (BaseItem item in List) { item.Parent = null; item.Changed -= OnItemChanged; }
        }

        protected override void OnClearComplete() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The base of every item.</summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class BaseItem : Component
    {
        private string _text = "";
        private bool _visible = true;
        private bool _enabled = true;

        public BaseItem() { SubItems = new SubItemsCollection(this); }

        public event EventHandler Click;
        public event EventHandler TextChanged;
        /// <summary>Raised after Visible changes.</summary>
        public event EventHandler VisibleChanged;
        internal event EventHandler Changed;

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Tooltip { get; set; } = "";
        public bool GlobalItem { get; set; } = true;
        public bool BeginGroup { get; set; }
        public bool Stretch { get; set; }
        public bool ThemeAware { get; set; }
        public bool CanCustomize { get; set; } = true;
        public int Width { get; set; }
        public BaseItem Parent { get; internal set; }
        public SubItemsCollection SubItems { get; }
        public Control ContainerControl { get; internal set; }

        public virtual string Text
        {
            get { return _text; }
            set { _text = value ?? ""; TextChanged?.Invoke(this, EventArgs.Empty); OnChanged(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                bool changed = _visible != value;
                _visible = value;
                if (changed) VisibleChanged?.Invoke(this, EventArgs.Empty);
                OnChanged();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnChanged(); }
        }

        public void RaiseClick() => OnClick();

        protected virtual void OnClick() => Click?.Invoke(this, EventArgs.Empty);

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public override string ToString() => Text;
    }

    public class ButtonItem : BaseItem
    {
        private bool _checked;
        private Image _image;

        public ButtonItem() { }
        public ButtonItem(string name) { Name = name; }
        public ButtonItem(string name, string text) { Name = name; Text = text; }

        public event EventHandler CheckedChanged;
        public event EventHandler ExpandChange;
        public event DotNetBarManager.PopupOpenEventHandler PopupOpen;

        public Image Image { get { return _image; } set { _image = value; OnChanged(); } }
        public int ImageIndex { get; set; } = -1;
        public eImagePosition ImagePosition { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public ePopupSide PopupSide { get; set; }
        public int SubItemsExpandWidth { get; set; }
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public bool AutoCheckOnClick { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public Size FixedSize { get; set; }
        public Size Size { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Size ImageFixedSize { get; set; }
        public bool Expanded { get; private set; }
        /// <summary>Whether a mouse button is down on the item as it is shown.</summary>
        public bool IsMouseDown { get; internal set; }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                OnChanged();
            }
        }

        protected override void OnClick()
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick();
        }

        /// <summary>Opens (or closes) the item's sub items, as a click on its arrow does.</summary>
        public void Expand(bool expanded)
        {
            if (expanded)
            {
                PopupOpenEventArgs e = new PopupOpenEventArgs();
                PopupOpen?.Invoke(this, e);
                if (e.Cancel) return;
            }
            Expanded = expanded;
            ExpandChange?.Invoke(this, EventArgs.Empty);
        }
    }

    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name, string text) { Name = name; Text = text; }
        public int PaddingLeft { get; set; }
    }

    public class SliderItem : BaseItem
    {
        private int _value;
        public event EventHandler ValueChanged;
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int LabelWidth { get; set; }
        public eSliderLabelPosition LabelPosition { get; set; }
        public int Value
        {
            get { return _value; }
            set
            {
                value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (_value == value) return;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
                OnChanged();
            }
        }
    }

    /// <summary>An item that hosts a control.</summary>
    public class ControlContainerItem : BaseItem
    {
        public bool AllowItemResize { get; set; } = true;
        public eMenuVisibility MenuVisibility { get; set; }
        public Control Control { get; set; }
    }

    public class Office2007StartButton : ButtonItem { }

    public class RibbonTabItem : ButtonItem { }

    public delegate void CheckBoxChangeEventHandler(object sender, CheckBoxChangeEventArgs e);

    public class CheckBoxChangeEventArgs : EventArgs
    {
        public CheckBoxChangeEventArgs(eEventSource eventSource) { EventSource = eventSource; }
        public eEventSource EventSource { get; }
    }

    /// <summary>A check box shown as an item of a bar or a ribbon (CheckBoxItem).</summary>
    public class CheckBoxItem : BaseItem
    {
        private bool _checked;

        public event CheckBoxChangeEventHandler CheckedChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChanged?.Invoke(this, new CheckBoxChangeEventArgs(eEventSource.Code));
                OnChanged();
            }
        }

        protected override void OnClick()
        {
            _checked = !_checked;
            CheckedChanged?.Invoke(this, new CheckBoxChangeEventArgs(eEventSource.Mouse));
            OnChanged();
            base.OnClick();
        }
    }
}
