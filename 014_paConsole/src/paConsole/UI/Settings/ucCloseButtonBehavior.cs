/*
 * Shows a two-choice radio setting for what closing the console does and writes it back to the
 * private configuration. Init loads the choice from EnableApplicationHide, checking a box marks
 * the control dirty, and Save persists only when dirty, so Init must run first.
 */
using System;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;

namespace paConsole.UI.Settings {
    public partial class ucCloseButtonBehavior : System.Windows.Forms.UserControl {
        /// <summary>
        /// Records whether the settings have been changed but not saved
        /// </summary>

        private bool _bIsDirty = false;
        private DirtyManager oDirtyManager = null;

        private ConfigurationManager privateConfigManager;

        public ucCloseButtonBehavior() {
            InitializeComponent();
        }

        public bool bIsDirty {
            get { return _bIsDirty; }

            // Set by the CheckedChanged handler and by Save; the dirty manager, when attached, is
            // told too.
            private set {
                if (this.oDirtyManager != null) {
                    this.oDirtyManager.SetIsDirty(value);
                }

                _bIsDirty = value;
            }
        }

        public void Init(ConfigurationManager configManager, DirtyManager oDirtyManager) {
            try {
                this.privateConfigManager = configManager;

                if (privateConfigManager.PrivateConfig.EnableApplicationHide) {
                    cbMinimizetotray.Checked = true;
                }else {
                    cbShutdown.Checked = true;
                }

                // Attached only after the boxes are set, so checking them here is not reported to
                // the manager.
                this.oDirtyManager = oDirtyManager;
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("Error during Init in ucSeverityLevelSettings." + sxDebug.GetRecursiveException(ex));
            }
        }

        public void Save() {
            if (bIsDirty == false) {
                return;
            }

            // Shut down is stored as false, since only the tray box is read.
            privateConfigManager.PrivateConfig.EnableApplicationHide = cbMinimizetotray.Checked;

            privateConfigManager.SavePrivateConfiguration();
            bIsDirty = false;
        }
    }
}
