/*
 * Shows a server error during login. Init keeps the failed OperationRequest and shows the error
 * text in red. The retry button, the offline-file button and the proxy link each raise
 * AvailabilityResolveAction, pairing that stored request with the chosen
 * eAvailabilityResolveAction, and the close button raises ExitClicked. StartWaiting and
 * StopWaiting hand the same three controls to SetControlsState with false and then true, behind a
 * QueueSafeInvoke guard. Init should run before any action is raised, because the event arguments
 * read the request it stores.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.General;
using paConsole.UI.WebService.GUI.LogInWizardEx;

namespace paConsole.UI.LoginWizards
{
    public partial class ucServerUnavailable : UserControl
    {
        public ucServerUnavailable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by Init and passed unchanged into every UnavailableServerEventArgs; it stays null if
        /// an action is raised before Init.
        /// </summary>
        private OperationRequest _sourceRequest;
        private LoginStateObject _loginStateObject;

        /// <summary>
        /// Can be called again to show a new error; each call replaces both stored objects and
        /// overwrites the error box text.
        /// </summary>
        public void Init(OperationRequest sourceRequest, string errDescription, LoginStateObject loginStateObject)
        {
            _loginStateObject = loginStateObject;
            _sourceRequest = sourceRequest;

            txtError.Text = errDescription;
            txtError.ForeColor = Color.Red;


        }

        #region button handlers

        /// <summary>
        /// Returns true when ctrls is null or empty, or when every control has null or empty Text,
        /// and false at the first control with text; for example, Texts "" and "abc" give false,
        /// while "" and "" give true. A null element in the array throws on the Text read.
        /// </summary>
        private bool AreTextboxesEmpty(params Control[] ctrls)
        {
            bool result = true;

            if (ctrls == null)
            {
                return result;
            }

            foreach (Control ctrl in ctrls)
            {
                if (String.IsNullOrEmpty(ctrl.Text) == false)
                {
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// A null array is a no-op, but a null element inside it throws on the assignment.
        /// </summary>
        private void ClearTextBoxes(params Control[] ctrls)
        {
            if (ctrls == null)
            {
                return;
            }

            foreach (Control ctrl in ctrls)
            {
                ctrl.Text = String.Empty;
            }
        }


        private void btnRetry_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.Retry);
        }
        

        /// <summary>
        /// The designer layout starts this button hidden, so this handler runs only once the button
        /// is made visible.
        /// </summary>
        private void btnSubmitOffline_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.OfflineAuthenticationFile);
        }

        #endregion

        #region  Wait Progressbar Methods

        /// <summary>
        /// StopWaiting makes the same three calls with true, so the two should be called as a pair.
        /// </summary>
        public void StartWaiting()
        {
            // Queue safe calls
            if (sxGeneralHelper.QueueSafeInvoke(this)) { return; }

            //-- Execute code

            SetControlsState(btnRetry, false);
            SetControlsState(btnSubmitOffline, false);
            SetControlsState(lblProxySetting, false);
        }


        public void StopWaiting()
        {
            // Queue safe calls
            if (sxGeneralHelper.QueueSafeInvoke(this)) { return; }

            //-- Execute code

            SetControlsState(btnRetry, true);
            SetControlsState(btnSubmitOffline, true);
            SetControlsState(lblProxySetting, true);
        }


        /// <summary>
        /// Set all the "Focus-able" controls within the specified parent control to the specified state
        /// </summary>
        /// <param name="parentControl">The parent control owning all the controls to enable/disable</param>
        /// <param name="state">Enable / Disable</param>
        private void SetControlsState(Control parentControl, bool state)
        {
            // Walks parentControl.Controls, so the state is applied to the children of the passed
            // control.
            foreach (Control ctrl in parentControl.Controls)
            {
                // Children with TabStop off, such as plain labels, keep their current Enabled
                // state.
                if (ctrl.TabStop == false) { continue; }
                if ((ctrl is CalnoRix.Controls.Transparent.TransparentRichTextBox)==true) { continue; } // Avoid enabling read-only rich text boxes.

                ctrl.Enabled = state;
            }

        }

        #endregion

        #region events

        /// <summary>
        /// The arguments pair the request stored by Init with the chosen action; subscribers decide
        /// what each action does.
        /// </summary>
        public event EventHandler<UnavailableServerEventArgs> AvailabilityResolveAction;

        private void FireAvailabilityResolveAction(eAvailabilityResolveAction action)
        {
            // With no subscribers the null-conditional skips the call, so the click has no effect.
            AvailabilityResolveAction?.Invoke(this, new UnavailableServerEventArgs(_sourceRequest, action));
        }

        public event EventHandler ExitClicked;

        private void DispatchExitClicked()
        {
            ExitClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DispatchExitClicked();
        }

        private void btnProxySettings_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.ProxySettings);
        }

        private void btnRegisterLater_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.RegisterLater);
        }

        private void lblProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.ProxySettings);
        }

        #endregion
    }
}
