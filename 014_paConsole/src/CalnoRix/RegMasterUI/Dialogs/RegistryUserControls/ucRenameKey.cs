/*
 * Collects a new name for a registry key and turns it into a rename request for the chosen target
 * hives. InitRegistryDashbordUC must run first: it builds the ucAdvKeys target tree from the
 * request, records the key's current name and pre-fills the name box. ValidateResponse then
 * requires at least one target and a non-empty name that differs from the current one. GetResponse
 * runs the tree's Execute and copies its keys, checked hives and the renamed target path into a
 * RegistryOperationResponse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using CalnoRix.RegMasterShared;
using Dashboards.GUI;
using Dashboards.Shared;
using Dashboards.Shared.DebugUtils;
using CalnoRix.RegMasterShared.ResponseObjects;
using System.Collections.Generic;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public partial class ucRenameKey : UserControl, IRegistryUC, IDashboardUC
    {
        private string _caption;
        private ucAdvKeys _advTlv;
        private ConcurrentDictionary<string, List<ProviderDescriptor>> _keys;
        /// <summary>
        /// Last segment of the request path, used only to reject an unchanged name; for a path
        /// ending in "\Foo" it holds "Foo".
        /// </summary>
        private string _keyName = string.Empty;
        
        public ucRenameKey()
        {
            this.InitializeComponent();
        }

        public string Caption
        {
            get { return this._caption; }
            set { this._caption = value; }
        }

        public void InitRegistryDashbordUC(InitRegistryOperationRequest request)
        {
            this._keys = request.Keys;
            // Without the key map the target tree cannot be built, so initialization stops with an
            // exception.
            if (this._keys == null)
            {
                //should not reach here but just to be safe
                throw new Exception("Unexpcted error during retrieve keys of the remote hives for copy/move key operation.");
            }
            this._advTlv = new ucAdvKeys();
            this._advTlv.Init(this._keys, request.Nodes, request.Path, request.CheckedHives);
            // GetFileName returns the text after the last separator, which here is the key's own
            // name.
            this._keyName = System.IO.Path.GetFileName(request.Path);
            
            this._advTlv.ItemChecked += new EventHandler<ItemCheckedEventArgs>(tlv_ItemChecked);
            this._advTlv.AfterSelect += new EventHandler<TreeViewEventArgs>(_advTlv_AfterSelect);
            this._advTlv.CheckParents();
            this.newKeyName.Text = request.KeyName;
            this.newKeyName.Select();
            
            this.Caption = "Rename Key";
        }

        void _advTlv_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        void tlv_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checking any target removes the earlier "select hive" error mark.
            errorProvider1.SetError(this._advTlv, null);
        }

        public bool ValidateResponse()
        {
            try
            {
                // Targets are checked before the name, so only one error mark shows per validation
                // attempt.
                if (!this._advTlv.ValidateInstances())
                {
                    this.errorProvider1.SetError(_advTlv, "Please select hive/s.");
                    return false;
                }
                if (string.IsNullOrEmpty(newKeyName.Text))
                {
                    errorProvider1.SetError(this.newKeyName, "Please enter new key name.");
                    return false;
                }
                // The comparison ignores case, so renaming "Foo" to "FOO" is rejected as
                // unchanged.
                if (string.Compare(this._keyName, this.newKeyName.Text, true) == 0)
                {
                    errorProvider1.SetError(this.newKeyName, "Please enter different new key name.");
                    return false;
                }
                return true;
            }
            catch (Exception exc)
            {
                // Any exception during validation is traced and treated as a failed validation
                // rather than passed to the caller.
                Trace.WriteLine("Error during validate in ucRenameKey. " + exc.Message);
                return false;
            }
        }

        public Control GetAdvancedControl()
        {
            return this._advTlv;
        }
        
        public string GetCaption()
        {
            return this.Caption;
        }

        public string GetDescription()
        {
            return "Renames the selected key in the selected machine/user hives. Expand the Targets pane to select individual targets for this operation.";
        }

        public object GetResponse()
        {
            RegistryOperationResponse response = new RegistryOperationResponse();
            // If InitRegistryDashbordUC never ran, the response comes back with all fields left at
            // their defaults.
            if (this._advTlv != null)
            {
                // ParentKey, KeyName and CheckedInstances are read only after Execute has been
                // called.
                this._advTlv.Execute();
                response.ParentKey = this._advTlv.ParentKey;
                response.KeyName = this._advTlv.KeyName;
                response.TargetKey = RegUtils.ReplaceKeyNameInPath(this._advTlv.KeyName, this.newKeyName.Text);
                response.Hives = this._advTlv.CheckedInstances;
                
            }
            return response;
        }

        private void _txtBoxDestinationPath_TextChanged(object sender, EventArgs e)
        {
            // Editing the name clears the name's error mark so it is not shown for stale input.
            errorProvider1.SetError(this.newKeyName, null);
        }
    }
}
