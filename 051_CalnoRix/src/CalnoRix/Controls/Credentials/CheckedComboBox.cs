/*
 * Shows a combo box whose list is a checked list box that it opens and closes itself, with a
 * summary of the ticked items as its text. The constructor wires the combo box's events to open,
 * close and key handling, and several mouse events to a text refresh. An application-wide message
 * filter watches left clicks so a click outside both controls closes the list. When enabled, index
 * 0 is treated as a select-all entry that the counts and text leave out.
 */
#nullable enable
using Scheduling;
using System;
using System.Drawing;
using System.Threading;
using static System.Windows.Forms.CheckedListBox;
using System.Windows.Forms;

namespace CalnoRix.Controls.Credentials;

public partial class CheckedComboBox : UserControl, IMessageFilter
{
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_PARENTNOTIFY = 0x0210;

    bool _selectAllEnabled;
    private int _itemsToDisplay = 1;

    public CheckedComboBox()
    {
        InitializeComponent();
        // Registered for the whole application, not just this control, so Dispose must remove it.
        Application.AddMessageFilter(this);
        HideDropdown();

        CheckOnClick = true;
        _comboBox.DropDown += (s, e) =>
        {
            ToggleDropdown();
            // Posted to run after the current message, so the native drop-down this event opened
            // is shut again and only the checked list shows.
            SynchronizationContext.Current.Post(_ => _comboBox.DroppedDown = false, null);
        };
        // Swallowing every character stops typing from editing the summary text.
        _comboBox.KeyPress += (s, e) => { e.Handled = true; };
        _comboBox.KeyDown += (s, e) => { HandleComboBoxKeyDown(e); };
        _comboBox.Click += (s, e) => { ToggleDropdown(); };

        _dropdownCheckedListBox.KeyDown += (s, e) =>
        {
            if (e.KeyCode == Keys.Escape)
            {
                HideDropdown();
                e.Handled = true;
            }
        };

        _dropdownCheckedListBox.ItemCheck += (s, e) => { ItemCheck?.Invoke(this, e); };
        // CheckedListBox raises ItemCheck before the new state is stored, so the text is rebuilt
        // on these later mouse events, when CheckedItems is current.
        _dropdownCheckedListBox.MouseUp += (s, e) => { InvalidateText(); };
        DropdownClosed += (s, e) => { InvalidateText(); };
        _comboBox.MouseDoubleClick += (s, e) => { InvalidateText(); };
        _comboBox.MouseDown += (s, e) => { InvalidateText(); };
        _comboBox.MouseUp += (s, e) => { InvalidateText(); };
    }

    public bool CheckOnClick
    {
        get => _dropdownCheckedListBox.CheckOnClick;
        set => _dropdownCheckedListBox.CheckOnClick = value;
    }

    public string DisplayMember
    {
        get => _dropdownCheckedListBox.DisplayMember;
        set => _dropdownCheckedListBox.DisplayMember = value;
    }

    public ObjectCollection Items => _dropdownCheckedListBox.Items;
    public CheckedItemCollection CheckedItems => _dropdownCheckedListBox.CheckedItems;
    public CheckedIndexCollection CheckedIndices => _dropdownCheckedListBox.CheckedIndices;
    public ComboBox InnerComboBox => _comboBox;

    public int ItemsToDisplay
    {
        get => _itemsToDisplay;
        set => _itemsToDisplay = value;
    }

    public bool SelectAllEnabled
    {
        get => _selectAllEnabled;
        set => _selectAllEnabled = value;
    }

    public event ItemCheckEventHandler? ItemCheck;

    public event EventHandler? DropdownClosed;

    /// <summary>
    /// Leaves out the select-all entry at index 0 when it is enabled.
    /// </summary>
    public int AllItemsCount => SelectAllEnabled ? Items.Count - 1 : Items.Count;

    /// <summary>
    /// Subtracts one only when the select-all entry at index 0 is itself ticked.
    /// </summary>
    public int CheckedItemsCount => SelectAllEnabled && CheckedIndices.Contains(0)
        ? CheckedItems.Count - 1
        : CheckedItems.Count;

    public void DisableCheckBox(object item)
    {
        _dropdownCheckedListBox.DisableItem(item);
    }

    public void Clear()
    {
        _dropdownCheckedListBox.ClearSelected();
        _dropdownCheckedListBox.ClearDisabledItems();

        Items.Clear();

        Refresh();
    }

    public void InvalidateText()
    {
        _comboBox.Text = GetDisplayText();
        // Puts the caret after the last character with nothing selected.
        _comboBox.SelectionStart = _comboBox.Text.Length;
        _comboBox.SelectionLength = 0;
    }

    public void SetItemCheckState(int index, CheckState value)
    {
        _dropdownCheckedListBox.SetItemCheckState(index, value);
    }

    bool IMessageFilter.PreFilterMessage(ref Message m)
    {
        // A click on a child control reaches this form as WM_PARENTNOTIFY with WM_LBUTTONDOWN in
        // wParam, so both forms count as a click.
        if ((m.Msg == WM_PARENTNOTIFY && (int)m.WParam == WM_LBUTTONDOWN) ||
            m.Msg == WM_LBUTTONDOWN)
        {
            if (IsDropdownVisible)
            {
                var ClientRectangle = this.ClientRectangle;
                // The list lives on the top-level parent, so the cursor is tested against this
                // control and then against the list separately; only a click outside both closes
                // it.
                if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
                {
                    ClientRectangle = _dropdownCheckedListBox.ClientRectangle;
                    if (!ClientRectangle.Contains(_dropdownCheckedListBox.PointToClient(Cursor.Position)))
                        HideDropdown();
                }
            }
        }

        // Returning false lets every message continue to its target.
        return false;
    }

    protected override void Dispose(bool disposing)
    {
        Application.RemoveMessageFilter(this);
        if (disposing)
            components?.Dispose();
        base.Dispose(disposing);
    }

    #region Private implementation

    private bool IsDropdownVisible => _dropdownCheckedListBox.Visible;

    /// <summary>
    /// Walks up to the outermost ancestor; null when the control has no parent.
    /// </summary>
    private Control? TopLevelParent
    {
        get
        {
            var parent = Parent;
            while (parent?.Parent != null)
                parent = parent.Parent;
            return parent;
        }
    }

    private void ToggleDropdown()
    {
        if (IsDropdownVisible == false)
            ShowDropdown();
        else
            HideDropdown();
    }

    private void ShowDropdown()
    {
        if (IsDropdownVisible)
            return;

        // With 10 items, MaxDropDownItems 8 and ItemHeight 15 the height is 15 × 8 + 4 = 124; an
        // empty list still gets one row, 19.
        var elementsHeight = Math.Min(_dropdownCheckedListBox.Items.Count, _comboBox.MaxDropDownItems);
        if (elementsHeight == 0)
            elementsHeight = 1;

        var height = _dropdownCheckedListBox.ItemHeight * elementsHeight + 4;

        // Reparenting onto the top-level parent lets the list draw below this control's own
        // bounds; its location turns the point just under the combo box into that parent's client
        // coordinates.
        _dropdownCheckedListBox.Parent = TopLevelParent;
        _dropdownCheckedListBox.Size = new Size(Size.Width, height);
        _dropdownCheckedListBox.Location =
            TopLevelParent!.PointToClient(
                PointToScreen(new Point(0, _comboBox.Height)));
        _dropdownCheckedListBox.BringToFront();
        _dropdownCheckedListBox.Visible = true;
        _dropdownCheckedListBox.Focus();
    }

    private void HideDropdown()
    {
        if (IsDropdownVisible == false)
            return;
        _dropdownCheckedListBox.SendToBack();
        _dropdownCheckedListBox.Visible = false;
        // Raised only when the list was really visible, and it refreshes the text through the
        // handler set in the constructor.
        DropdownClosed?.Invoke(this, EventArgs.Empty);
    }

    private void HandleComboBoxKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Down)
            ShowDropdown();
        // Every key except Alt combinations, Tab, Left, Right, Home and End is marked handled, so
        // none can change the combo box's text or selection.
        e.Handled = !e.Alt && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right &&
                    e.KeyCode != Keys.Home && e.KeyCode != Keys.End;
        base.OnKeyDown(e);
    }


    private string GetDisplayText()
    {
        if (CheckedItemsCount == 0)
            return "Not selected";
        // With ItemsToDisplay 1, six items including select-all and two real items ticked, this
        // gives "2 Selected of 5".
        if (CheckedItemsCount > ItemsToDisplay)
            return string.Format("{0} Selected of {1}", CheckedItemsCount, AllItemsCount);

        // A ticked select-all entry is the first checked item; it is left out of the names as it
        // is of the count.
        var first = _dropdownCheckedListBox.CheckedItems.Count - CheckedItemsCount;
        var text = _dropdownCheckedListBox.CheckedItems[first].ToString();
        for (var i = first + 1; i < _dropdownCheckedListBox.CheckedItems.Count; i++)
            text += string.Format(", {0}", _dropdownCheckedListBox.CheckedItems[i]);
        return text;
    }

    #endregion
}
