/*
 * Offers six process priority classes in a drop-down list, starting at Normal, and saves the
 * choice as a number under "priorityClass".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents.Process
{
    public partial class ucSetProcessPriorityClass : UserControl, IActionUIComponent
    {
        private System.Drawing.Image _image;

        public ucSetProcessPriorityClass()
        {
            this._image = paConsole.UI.Properties.Resources.apply_16;
            InitializeComponent();
            this.cbxCls.Items.AddRange(new object[] {
            e_ProcessPriorityClass.AboveNormal,
            e_ProcessPriorityClass.BelowNormal,
            e_ProcessPriorityClass.High,
            e_ProcessPriorityClass.Idle,
            e_ProcessPriorityClass.Normal,
            e_ProcessPriorityClass.RealTime});
            this.cbxCls.SelectedItem = e_ProcessPriorityClass.Normal;
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            // Convert.ToUInt32 turns the selected enum item into its underlying number.
            oActionConfig.SetProperty("priorityClass",Convert.ToUInt32(this.cbxCls.SelectedItem));
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            return true;
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty actionPropertyValue;
            if (args.PropertyBag.TryGetValue("priorityclass", out actionPropertyValue))
            {
                // The stored number is read as unsigned and cast through int to the enum, the
                // reverse of what SetProperties writes.
                this.cbxCls.SelectedItem = (e_ProcessPriorityClass)(int)Convert.ToUInt32(actionPropertyValue.GetValue());

                ActionProperty actionPropertyValueOld;
                // Runs only when "priorityclass" is present; an existing "oldpriorityclass" entry
                // is then overwritten with that same number.
                if (args.PropertyBag.TryGetValue("oldpriorityclass",out actionPropertyValueOld))
                {
                    actionPropertyValueOld.SetValue(Convert.ToUInt32(actionPropertyValue.GetValue()));
                }
            }
        }
    }
}
