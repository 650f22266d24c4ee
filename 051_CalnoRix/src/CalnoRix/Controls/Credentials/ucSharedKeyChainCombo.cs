/*
 * A credentials combo box built on ucKeyChainCombo that lists key chain items and keeps the user's
 * accepted choice from being changed casually. Init subscribes to the shared chain's ListChanged
 * event and can fill the combo from the primary or shared chain. The last accepted item is kept in
 * __m_oCurrentComboBoxItem. SelectedIndexChanged puts that item back unless isRefreshing or
 * __m_bIgnoreSelectedItem is set, and code-driven selection sets that flag. Closing the dropdown
 * accepts whatever is then selected. Chain changes are handled on the UI thread, and Dispose drops
 * the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;

namespace CalnoRix.Controls.Credentials;

public class ucSharedKeyChainCombo : ucKeyChainCombo
{
	private KeyChain __m_oKeyChain;

	private Predicate<KeyChainItem> __m_oFilter;

	private bool __m_bIgnoreSelectedItem;

	private object? __m_oCurrentComboBoxItem;

	public ucSharedKeyChainCombo()
	{
		InitializeComponent();
	}

	public override void Init(bool allowLocalComputerAccounts, bool isCloud = false, bool shouldRemoveShared = false, bool shouldRemoveLocal = false, KeyChainItem keyChain = null, bool allowedSSH = false, bool allowSharedCredentials = false)
	{
		// Passes a null filter, so GetItems falls back to every item from
		// KeyChainFactory.Instance.
		Init(allowLocalComputerAccounts, isCloud, shouldRemoveShared, shouldRemoveLocal, keyChain, allowedSSH, allowSharedCredentials, null);
	}

	public void Init(bool allowLocalComputerAccounts, bool isCloud = false, bool shouldRemoveShared = false, bool shouldRemoveLocal = false, KeyChainItem keyChain = null, bool allowedSSH = false, bool allowSharedCredentials = false, Predicate<KeyChainItem> filter = null)
	{
		__m_oFilter = filter;
		// The base gets false and null for the local-removal and preselection arguments, because
		// this method handles both itself further down.
		base.Init(allowLocalComputerAccounts, isCloud, shouldRemoveShared, false, null, allowedSSH, allowSharedCredentials);
		// Detaches from the previously held chain before replacing it, so a repeated Init does not
		// leave two subscriptions.
		if (__m_oKeyChain != null)
		{
			__m_oKeyChain.ListChanged -= __KeyChainItemListChanged;
		}
		__m_oKeyChain = KeyChainFactory.SharedChain;
		if (shouldRemoveShared)
		{
			_InitPrimaryCombo();
		}
		// If both flags are true, this runs last and clears the primary-chain items, so the shared
		// list is what remains.
		if (shouldRemoveLocal)
		{
			_InitCombo();
		}
		if (__m_oKeyChain != null)
		{
			__m_oKeyChain.ListChanged += __KeyChainItemListChanged;
		}
		if (keyChain != null)
		{
			SelectKeyChain(keyChain.GetKey());
		}
		comboItems.SelectedIndexChanged += m_SelectItem_SelectedIndexChanged;
		comboItems.DropDownClosed += comboboxAccess_DropDownClosed;
	}

	private void _InitCombo()
	{
		comboItems.Items.Clear();
		var list = KeyChainFactory.SharedChain.GetItems();
		// The empty-selection entry comes first, so index 0 selects it and the count check below
		// always passes.
		comboItems.Items.Add(EmptySelction);
		list.ForEach(delegate(KeyChainItem q)
		{
			comboItems.Items.Add(q);
		});
		if (comboItems.Items.Count > 0)
		{
			// isRefreshing keeps the restore handler from reverting this programmatic selection.
			isRefreshing = true;
			comboItems.SelectedIndex = 0;
			isRefreshing = false;
		}
	}

	private void _InitPrimaryCombo()
	{
		comboItems.Items.Clear();
		// Resulting order is the current-user entry (when allowed), then primary chain items, then
		// the add-new entry.
		if (AllowLocalComputerAccounts)
		{
			comboItems.Items.Add(sCurrentUser);
		}
		KeyChainFactory.PrimaryChain.GetItems().ForEach(delegate(KeyChainItem q)
		{
			comboItems.Items.Add(q);
		});
		comboItems.Items.Add(sAddNew);
		if (comboItems.Items.Count > 0)
		{
			isRefreshing = true;
			comboItems.SelectedIndex = 0;
			isRefreshing = false;
		}
	}

	public override void SelectKeyChain(string selectedCredsKey)
	{
		if (comboItems.Items.Count == 0)
		{
			return;
		}
		// Set before any selection change so SelectedIndexChanged does not undo it. Keys not found
		// in the shared chain are left to the base implementation.
		__m_bIgnoreSelectedItem = true;
		var keyChainItem = KeyChainFactory.SharedChain.GetItem(selectedCredsKey);
		if (keyChainItem == null)
		{
			base.SelectKeyChain(selectedCredsKey);
			__m_bIgnoreSelectedItem = false;
			return;
		}
		comboItems.SelectedItem = keyChainItem;
		SetSelectedObject(keyChainItem);
		__m_oCurrentComboBoxItem = comboItems.SelectedItem;
		__m_bIgnoreSelectedItem = false;
	}

	private void m_SelectItem_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!isRefreshing && !__m_bIgnoreSelectedItem)
		{
			// Any selection change not made through a flagged path is reverted to the last
			// accepted item.
			comboItems.SelectedItem = __m_oCurrentComboBoxItem;
		}
	}

	public override bool AddNewItem()
	{
		__m_bIgnoreSelectedItem = true;
		var flag = base.AddNewItem();
		__m_bIgnoreSelectedItem = false;
		return flag;
	}

	public override void SetSelectedObject(object item)
	{
		__m_bIgnoreSelectedItem = true;
		base.SetSelectedObject(item);
		__m_oCurrentComboBoxItem = item;
		__m_bIgnoreSelectedItem = false;
	}

	private void comboboxAccess_DropDownClosed(object sender, EventArgs e)
	{
		// Commits the user's dropdown pick as the new item to restore to.
		__m_oCurrentComboBoxItem = comboItems.SelectedItem;
	}

	private void _ReloadItems()
	{
		// Copies the items, clears the list and re-adds the same objects in their original order.
		// It then reselects the prior item, or LastSelected if nothing was selected, with both
		// suppression flags set.
		var selectedItem = comboItems.SelectedItem;
		var items = new List<object>();
		foreach (var item in comboItems.Items)
		{
			items.Add(item);
		}
		comboItems.Items.Clear();
		foreach (var item in items)
		{
			comboItems.Items.Add(item);
		}
		ignoreOpenAddItem = true;
		isRefreshing = true;
		if (selectedItem != null)
		{
			comboItems.SelectedItem = selectedItem;
		}
		else if (LastSelected != null)
		{
			comboItems.SelectedItem = LastSelected;
		}
		isRefreshing = false;
		ignoreOpenAddItem = false;
	}

	private void __KeyChainItemListChanged(object sender, KeyChainListChangedEventArgs e)
	{
		if (!ApplicationRunner.Current.IsUIThread)
		{
			// Re-invokes this handler on the main thread with the same arguments.
			ApplicationRunner.RunOnMainThread(new Action<object, KeyChainListChangedEventArgs>(__KeyChainItemListChanged), sender, e);
		}
		else if (e.Item.HasPassword)
		{
			if (e.ChangeType == KeyChainListChangeType.ItemRemoved)
			{
				comboItems.Items.Remove(e.Item);
				_ReloadItems();
				return;
			}
			// The selection is re-found by Key after the refresh, not by reference. If no item
			// matches, SetSelectedObject receives null.
			var targetItem = GetSelectedKeyChainItem();
			RefreshItems();
			if (targetItem != null)
			{
				var obj = GetItems().FirstOrDefault((KeyChainItem p) => p.Key == targetItem.Key);
				SetSelectedObject(obj);
			}
		}
	}

	public void RefreshCredDDL(bool _isLinuxDC)
	{
		if (_isLinuxDC)
		{
			// Calls the inherited InitCombo, not this class's _InitCombo.
			InitCombo();
		}
		else
		{
			_InitPrimaryCombo();
		}
	}

	public override List<KeyChainItem> GetItems()
	{
		// The filter applies only to shared chain items.
		if (__m_oFilter != null)
		{
			return KeyChainFactory.SharedChain.GetItems().Where((KeyChainItem c) => __m_oFilter(c)).ToList();
		}
		return KeyChainFactory.Instance.GetAllItems(false);
	}

	protected override void Dispose(bool disposing)
	{
		if (__m_oKeyChain != null)
		{
			__m_oKeyChain.ListChanged -= __KeyChainItemListChanged;
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		Name = "ucSharedKeyChainCombo";
		ResumeLayout(false);
	}

	public void ClearItems()
	{
		comboItems.Items.Clear();
	}

	public void AddKeychainItem(KeyChainItem keycaChainItem)
	{
		comboItems.Items.Add(keycaChainItem);
	}
}
