/*
 * Pushes the checkbox's checked state into a ZalriVioUIManager's ShowHiddenActions property; Init
 * must supply that manager before the box is toggled.
 */
using System;
using System.Windows.Forms;

namespace paConsole.UI
{
    public partial class ucActionsSettings : UserControl
    {
        /// <summary>
        /// Stays null until Init assigns it.
        /// </summary>
        ZalriVioUIManager cuManager;

        public ucActionsSettings()
        {
            InitializeComponent();
        }

        private void cbShowHiddenActions_CheckedChanged(object sender, EventArgs e)
        {
            cuManager.ShowHiddenActions = cbShowHiddenActions.Checked;
        }

        public void Init(ZalriVioUIManager manager)
        {
            cuManager = manager;
        }
    }
}
