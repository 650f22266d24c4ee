/*
 * Holds part of the main form's logic: check box handlers, view switching, lazy creation of view
 * panes, alert and certificate-error handling, and the types used to restore a hidden application.
 * EnsureViewInitialized calls each A.ELV in WWP for a requested view, and the explicit A.ELV
 * methods here build the matching pane, place it in its host control and call its Init. BWP
 * records which views have run their initializers, so EnsureViewInitialized does the setup for
 * each view at most once. OnViewChanging first lets the security policy view deal with unsaved
 * changes and unloads the incidents pane when leaving it. It then cancels the switch when
 * lockdown, policy or registry settings forbid the target view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;

using libCalnoRixCommonLIB;
using CalnoRix.General;
using CalnoRix.UMPrivateCloud;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using paConsole.UI;
using paConsole.UI.Common;
using paConsole.UI.Views.RDP;
using paConsole.UI.Views.Events;
using paConsole.UI.UserContextManagement;
using paConsole.UI.Dialogs;
using paConsole.UI.Instructions;
using paConsole.UI.SecurityPolicy;
using paConsole.UI.IncidentsViewer.Controls;
using CalnoRix.Core.ADM;
using CalnoRix.Core.ADMDynamicRules;

namespace GarmeRo
{
    /// <summary>
    /// ZalriVio UI main form
    /// </summary>
    public partial class frmMain : DevComponents.DotNetBar.Office2007RibbonForm, IpaDisplay, A.ELV
    {
        #region Privates

        /// <summary>
        /// Each of the three option check boxes forwards to its own routine and ignores the event
        /// arguments.
        /// </summary>
        private void OnFirstOptionCheckedChanged(object sender, DevComponents.DotNetBar.CheckBoxChangeEventArgs e)
        {
            BDW();
        }

        private void OnSecondOptionCheckedChanged(object sender, DevComponents.DotNetBar.CheckBoxChangeEventArgs e)
        {
            WDW();
        }

        private void OnThirdOptionCheckedChanged(object sender, DevComponents.DotNetBar.CheckBoxChangeEventArgs e)
        {
            VDW();
        }

        private void OnSwitchToActionsView()
         {
            try
            {
                // Any exception from the switch is discarded, and the method returns normally.
                WT.SwitchToView(eUserView.Actions, null);
            }
            catch
            {

            }
        }



        private void OnSwitchToIncidentsView()
        {
            try
            {
                // Refresh Incidents
                if (PT != null)
                { 
                    // A refresh is requested only when PT is set, and any exception from it is
                    // discarded.
                    PT.IncidentsOperations.InvokeOperation(eToolBarIncidentsOperations.Refresh);
                }
            }
            catch 
            {

            }
        }

        #endregion

        #region Late view initialization

        /// <summary>
        /// Runs the late initializers the first time a view is requested. Only whether BWP has a
        /// key for the view matters, not the stored value, so once an entry exists every later call
        /// returns at once.
        /// </summary>
        private void EnsureViewInitialized(eUserView view)
        {
            bool initialized;
            if (BWP.TryGetValue(view, out initialized))
            {
                return;
            }

            // Every A.ELV in WWP gets the same call. Views with no case here, such as Computers or
            // Settings, and SBA still get recorded as initialized below.
            foreach (A.ELV lateInit in WWP)
            {
                switch (view)
                {
                    case eUserView.RDP:
                        // The current field value is passed, but the A.ELV implementations in this
                        // form ignore the parameter and assign the field themselves.
                        lateInit.LateInitRDPView(HA);
                        break;
                    case eUserView.Actions:
                        lateInit.LateInitActionsView();
                        break;
                    case eUserView.Events:
                        lateInit.LateInitEventsView(PG);
                        break;
                    case eUserView.Controllers:
                        lateInit.LateInitControllersView();
                        break;
                    case eUserView.SecurityPolicy:
                        lateInit.LateInitSecurityView(KG);
                        break;
                    case eUserView.Incidents:
                        lateInit.LateInitIncidentsView(XM);
                        break;
                    case eUserView.SBA:
                        break;
                }
            }

            // The view is recorded only after all initializers return. If one throws, no entry is
            // written and the next request runs every initializer again.
            BWP[view] = true;
        }

        /// <summary>
        /// Every pane below follows the same pattern: create it, add it to its host control, clear
        /// its two ADM key settings through BM, dock it to fill the host, and call Init last.
        /// </summary>
        void A.ELV.LateInitRDPView(IRDPControl rdpControl)
        {
            HA = new ucRDPView();
            KA.Controls.Add(HA);
            BM.SetADMKeyComponent(HA, null);
            BM.SetADMKeyControl(HA, null);
            HA.BackColor = SystemColors.ActiveCaptionText;
            HA.Dock = DockStyle.Fill;
            HA.Location = new Point(1, 1);
            HA.Name = "ucRDPView1";
            HA.Size = new Size(1142, 446);
            HA.TabIndex = 0;
            HA.Init(WT);
        }

        void A.ELV.LateInitActionsView()
        {
            GA = new InstructionsControlPane();
            FA.Controls.Add(GA);
            BM.SetADMKeyComponent(GA, null);
            BM.SetADMKeyControl(GA, null);
            GA.Dock = DockStyle.Fill;
            GA.Location = new Point(1, 1);
            GA.Name = "instructionsControlPane1";
            GA.Size = new Size(1142, 446);
            GA.TabIndex = 0;
            GA.Init(WT, PT);
        }

        void A.ELV.LateInitEventsView(IEventsControl eventsControl)
        {
            PG = new ucEventsView();
            LA.Controls.Add(PG);
            BM.SetADMKeyComponent(PG, null);
            BM.SetADMKeyControl(PG, null);
            PG.Dock = DockStyle.Fill;
            PG.Location = new Point(1, 1);
            PG.Name = "ucEventsView1";
            PG.Size = new Size(1142, 446);
            PG.TabIndex = 0;
            PG.Init(WT, PT);
        }

        void A.ELV.LateInitControllersView()
        {
            QG = new ucControllersView();
            DG.Controls.Add(QG);
            BM.SetADMKeyComponent(QG, null);
            BM.SetADMKeyControl(QG, null);
            QG.Dock = DockStyle.Fill;
            QG.Location = new Point(1, 1);
            QG.Name = "ucControllersView1";
            QG.Size = new Size(1142, 446);
            QG.TabIndex = 0;
            QG.Init(WT);
            // The sync through WT.ControllersUiManager runs only after the controllers pane has
            // been created and initialized.
            WT.ControllersUiManager.SyncDataAfterLoadConfig();
        }

        void A.ELV.LateInitSecurityView(ISecurityView securityView)
        {
            KG = new ucSecurityPolicyView();
            UG.Controls.Add(KG);
            // _isDirty is cleared before Init, so the new security pane starts with no pending
            // changes.
            KG._isDirty = false;
            BM.SetADMKeyComponent(KG, null);
            BM.SetADMKeyControl(KG, null);
            KG.Dock = DockStyle.Fill;
            KG.Location = new Point(1, 1);
            KG.Name = "ucSecurityPolicyView1";
            KG.Size = new Size(1142, 446);
            KG.TabIndex = 0;
            // GoToRegistration is subscribed to JBW before Init, so an event raised during Init
            // already reaches the handler.
            KG.GoToRegistration += new EventHandler(JBW);
            KG.Init(WT);
        }

        void A.ELV.LateInitIncidentsView(IIncidentView incidentView)
        {
            XM = new IncidentsPane();
            NM.Controls.Add(XM);
            BM.SetADMKeyComponent(XM, null);
            BM.SetADMKeyControl(XM, null);
            XM.Dock = DockStyle.Fill;
            XM.Location = new Point(1, 1);
            XM.Name = "incidentsPane1";
            XM.Size = new Size(1142, 446);
            XM.TabIndex = 0;
            // Unlike the other panes, the incidents pane is initialized with SH instead of WT.
            XM.Init(SH);
        }

        #endregion

        // Calnorix windows events errors alert click
        private async void OnAlertClick(object sender, AlertStatusEventArgs e)
        {
            try
            {
                // An alert that carries no status is ignored.
                if (e.AlertStatus == null)
                {
                    return;
                }

                // AddComputersToUntilRegister and LessThanPromotionConditionValue both await the
                // same SWW. None and every other status do nothing.
                switch(e.AlertStatus.eAlertStatus)
                {
                    case e_AlertStatus.AddComputersToUntilRegister:
                        await SWW();
                        break;
                    case e_AlertStatus.LessThanPromotionConditionValue:
                        await SWW();
                        break;
                    case e_AlertStatus.None:
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                // An exception escaping an async void method would be rethrown on the
                // synchronization context, so every failure, including one after the await, is
                // caught here and shown using the text from sxDebug.GetRecursiveException.
                MessageBox.Show("Error during alert click. " + sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region frmMain [WndProc] HideMessageHanle code section

        /// <summary>
        /// A WCF service object hosted as a single instance. With UseSynchronizationContext set to
        /// true, WCF dispatches calls on the synchronization context that is current when the host
        /// is opened.
        /// </summary>
        [ServiceBehavior(InstanceContextMode=InstanceContextMode.Single, UseSynchronizationContext=true)]
        class HideCallbackService : IHideApplication
        {
            /// <summary>
            /// The delegate that receives every restore request; it is fixed at construction.
            /// </summary>
            System.Action<RestoreApplicationArgs> m_handle;
            public HideCallbackService(System.Action<RestoreApplicationArgs> handle)
            {
                m_handle = handle;
            }

            public void RestoreApplicationService()
            {
                // The parameterless operation passes null, so the handler has to accept a null
                // argument.
                m_handle(null);
            }


            public void RestoreApplicationServiceEx(RestoreApplicationArgs args)
            {
                // The extended operation forwards the caller's arguments unchanged.
                m_handle(args);
            }
        }
        #endregion

        #region IpaDisplay Members

        bool IpaDisplay.IsHandleCreated
        {
            get
            {
                // An explicit implementation that exposes the form's own handle state through
                // IpaDisplay.
                return (base.IsHandleCreated);
            }
        }

        #endregion

        #region VIEW UI CONTROLS

        private void HandleCertificateError(object sender, CalnoRix.Core.Security.CertificateErrorEventArgs e)
        {
            // Builds a prompt that names the subject, issuer and serial number of the presented
            // certificate and asks whether to allow communication with the server.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("ZalriVio encountered a certificate error while communicating with the server."));
            sb.AppendLine(string.Format("The following SSL certificate was presented: "));
            sb.AppendLine(string.Format("Issued to: {0}", e.Subject));
            sb.AppendLine(string.Format("Issued by: {0}", e.Issuer));
            sb.AppendLine(string.Format("Serial #: {0}", e.SerialNumber));
            sb.AppendLine("You may be seeing this error because your network is configured to replace the default SSL certificate.");
            sb.AppendLine("Would you like to authorize secured communications with this server?");
            
            // MessageBoxWithState receives a registry subkey and a value name formatted from the
            // certificate issuer, along with the usual box settings; Yes is the default button.
            MessageBoxProperties statusMessageBoxProps = new MessageBoxProperties()
            {
                Caption = "Server Certificate Error",
                Message = sb.ToString(),
                MessageBoxButtons = MessageBoxButtons.YesNo,
                MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                MessageBoxIcons = MessageBoxIcon.Question,
                RegistrySubKey = @"Software\CalnoRix\ZalriVio\ApprovedCertificate",
                RegistryValue = string.Format("{0}", e.Issuer)
            };

            DialogResult dr = MessageBoxWithState.Show(statusMessageBoxProps);

            // Approved is true only for Yes. Handled is set for either answer, so a No still
            // leaves the event handled, with Approved false.
            e.Approved = (dr == DialogResult.Yes);
            e.Handled = true;
        }

        private delegate void MOV(UserManagement.DataContracts.TorraBexMessageCollection messages);

        #endregion

        #region Conditional Events

        private async Task HandleViewSwitch(eUserView oldView)
        {
            // KG.OnSwitchView is awaited only when the view being left is SecurityPolicy. KG is
            // used without a null check, so it has to be set whenever SecurityPolicy is the
            // current view.
            if (oldView == eUserView.SecurityPolicy)
            { 
                // check for unsaved changes in the security policy view
                await KG.OnSwitchView();
            }
        }

        private async void OnViewChanging(ChangeViewEventArgs e)
        {
            // Security Policy View:Check if switching but not save the change.
            await HandleViewSwitch(currentView);

            bool incidentsInitialized;
            switch (e.UserView)
            {
                case eUserView.Computers:
                case eUserView.RDP:
                case eUserView.Settings:
                case eUserView.Actions:
                case eUserView.Events:
                case eUserView.AddComputers:
                case eUserView.Controllers:
                case eUserView.SecurityPolicy:
                    // Leaving Incidents for any of the listed views unloads the incidents pane,
                    // but only when BWP has an entry for Incidents, since XM is created during
                    // that initialization. This runs before the permission checks below.
                    if (currentView == eUserView.Incidents && BWP.TryGetValue(eUserView.Incidents, out incidentsInitialized))
                    {
                        XM.Unload(false);
                    }
                    break;
                case eUserView.Incidents:
                    break;
            }

            // The permission checks run only while CF is false; otherwise the switch goes ahead
            // without them.
            if (!CF)
            {
                // The default enum value is skipped. For any other view, its name (for example
                // "Events" for eUserView.Events) is checked for a lockdown restriction, and a
                // restricted pane cancels the switch.
                if (e.UserView != default(eUserView))
                {
                    if (ADMFactory.IsPaneHasLockdownRestriction(e.UserView.ToString()))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                
                // Controllers is refused silently, while Events and Incidents pass the refused
                // pane name to JPW before cancelling.
                if (e.UserView == eUserView.Controllers && !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowLaunchControllers())
                {
                    e.Cancel = true;
                    return;
                }
                else if (e.UserView == eUserView.Events && !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowViewEvents())
                {
                    JPW("Events");
                    e.Cancel = true;
                    return;
                }
                else if (e.UserView == eUserView.Incidents)
                {
                    // Incidents needs both the registry tab setting and the policy permission; if
                    // either is missing, the switch is cancelled.
                    if (!paConsole.UI.Common.RegistryHelper.IsIncidentsTabEnabled() ||
                        !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowViewIncidents())
                    {
                        JPW("Incidents");
                        e.Cancel = true;
                    }
                }
            }
        }

        #endregion
    }

#region Application Hide MessageHandle code section

    /// <summary>
    /// Hide Event Arguments
    /// </summary>
    public class HiddenEventArgs : EventArgs
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="reason">Log off reason</param>
        public HiddenEventArgs(UserManagement.DataContracts.LogOffReason reason)
        {
            // Reason has a public setter, so a handler can read it or replace it.
            Reason = reason;
        }

        /// <summary>
        /// Log of reason
        /// </summary>
        public UserManagement.DataContracts.LogOffReason Reason { get; set; }
    }
#endregion

#region Restore Application Service


    /// <summary>
    /// Application restore parameters
    /// </summary>
    [DataContract]
    public class RestoreApplicationArgs
    {
        /// <summary>
        /// The backing field for Args; it stays null unless a value is assigned or deserialized.
        /// </summary>
        private string[] m_args;

        /// <summary>
        /// Ctor
        /// </summary>
        public RestoreApplicationArgs()
        {
        }

        /// <summary>
        /// Command line arguments
        /// </summary>
        [DataMember]
        public string[] Args
        {
            // This is the only data member, so the command-line arguments make up the whole
            // serialized payload.
            get { return m_args; }
            set { m_args = value; }
        }
    }
    #endregion
}
