/*
 * Collects a new name for a registry value and turns it into a rename request.
 * InitRegistryDashbordUC builds a ucAdvValues from the request, shows its selected sub key and
 * value in the read-only boxes, and subscribes to its events. ValidateResponse checks the hive
 * selection and the new name, and GetResponse runs the advanced control and packs its key, value,
 * checked hives and the typed name into a RegistryOperationResponse.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Dashboards.GUI;
using Dashboards.Shared;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public partial class ucRenameValue : UserControl,IRegistryUC,IDashboardUC
    {
        public ucRenameValue()
        {
            InitializeComponent();
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string NewValueName
        {
            set {
                newName = value;
            }
            get
            {
                return newName;
            }
        }

        public void InitRegistryDashbordUC(InitRegistryOperationRequest request)
        {
            advancedValuesUC = new ucAdvValues();
            advancedValuesUC.Init(request.Values, request.Items, request.KeyName, request.ValueName, request.CheckedHives);
            selectedSubKey.Text = advancedValuesUC.SelectedSubKey;
            selectedValue.Text = advancedValuesUC.SelectedValue;

            // These handlers keep the shown value name in step with the advanced control's
            // selection and clear the hive error once an item is checked.
            advancedValuesUC.ItemChecked += AdvUC_ItemChecked;
            advancedValuesUC.SelectedIndexChanged += AdvancedValuesUC_SelectedIndexChanged;
            this.newValueName.Select();
            Caption = "Rename Value";
        }

        private void AdvancedValuesUC_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedValue.Text = advancedValuesUC.SelectedValue;
        }

        public void SelectOnlyOneHive(ProviderDescriptor description)
        {
            if (advancedValuesUC != null)
            {
                advancedValuesUC.SelectOnlyOneHive(description);
            }
        }

        private void AdvUC_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            errorProvider1.SetError(advancedValuesUC, null);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, setting a single error: hives chosen,
        /// then a non-blank name, then a name that differs from the selected value.
        /// </summary>
        public bool ValidateResponse()
        {
            try
            {
                if (!advancedValuesUC.ValidateInstances())
                {
                    errorProvider1.SetError(advancedValuesUC, @"Please select hive/s.");
                    return false;
                }

                if (newValueName.Text.Trim().Length == 0)
                {
                    errorProvider1.SetError(newValueName, @"Please enter the value name.");
                    return false;
                }

                // The comparison ignores case, so with "Path" selected, typing "path" is rejected;
                // it does not trim, so " Path" passes.
                if (string.Compare(newValueName.Text, selectedValue.Text, true) == 0)
                {
                    errorProvider1.SetError(newValueName, @"Please enter different value name.");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and counted as invalid, including the one thrown when no
                // advanced control has been created yet.
                Trace.WriteLine("Error during validate in ucRenameValue. " + ex.Message);
                return false;
            }
        }


        public Control GetAdvancedControl()
        {
            return advancedValuesUC;
        }

        public string GetCaption()
        {
            return Caption;
        }

        public string GetDescription()
        {
            return "Renames the selected value to the configured name in the selected machine/user hives. Expand the Targets pane to select individual targets for this operation.";
        }

        public object GetResponse()
        {
            RegistryOperationResponse res = new RegistryOperationResponse();

            // Without initialization the response keeps its default fields.
            if (advancedValuesUC != null)
            {
                advancedValuesUC.Execute();

                res.ParentKey = advancedValuesUC.ParentKey;
                res.KeyName = advancedValuesUC.KeyName;
                res.ValueName = advancedValuesUC.ValueName;
                // The typed name is also stored in newName, so NewValueName returns it after this
                // call.
                res.TargetKey = newName = newValueName.Text;
                res.Hives = advancedValuesUC.CheckedInstances;
            }

            return res;
        }
        private void newValueName_TextChanged(object sender, EventArgs e)
        {
            // Editing the name removes any error shown on it, so the next validation starts clean.
            errorProvider1.SetError(newValueName, null);
        }

    }
}
