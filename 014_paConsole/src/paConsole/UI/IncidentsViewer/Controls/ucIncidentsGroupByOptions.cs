/*
 * Shows at most one tab item, the one for the incident view the toolbar asks for, and hides the
 * rest. A toolbar event reaches OnToolBarOperation, which acts only on RequestedViewChanged and
 * passes the event's Tag to ChangeView. ChangeView clears every tab through HideAll, records the
 * requested type in CurrentIncidentsView, makes the matching tab visible and repaints.
 * MapToolBarGroupItem uses the same type-to-tab pairing but returns the TabItem instead of showing
 * it, so both switches and HideAll must be kept in step when a type or tab is added. Errors during
 * a view change are logged and shown to the user instead of leaving the handler.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Incidents;

namespace paConsole.UI.IncidentsViewer.Controls
{
    public partial class ucIncidentsGroupByOptions : UserControl 
    {
        #region Private Functions

        /// <summary>
        /// Returns the tab paired with an incident type, or null for a type that has no case.
        /// UserLoggedOn and UserLoggedOff share one tab, so a tab cannot be mapped back to a single
        /// type.
        /// </summary>
        TabItem MapToolBarGroupItem(eIncidentType eType) 
        {
            switch (eType) 
            {
                case eIncidentType.FolderStress:
                    return IW;

                case eIncidentType.ComputerStress:
                    return UW;

                case eIncidentType.SessionStress:
                    return TB;

                case eIncidentType.ProcessStress:
                    return AB;

                case eIncidentType.AccountStress:
                    return XV;

                case eIncidentType.ExecutableStress:
                    return LV;
                    
                case eIncidentType.DatastoreStress:
                    return EC;

                case eIncidentType.DSHAStress:
                    return ZC;

                case eIncidentType.VDiskStress:
                    return XC;

                case eIncidentType.LogicalDiskStress:
                    return NC;

                case eIncidentType.NICStress:
                    return ZZ;

                case eIncidentType.HostStress:
                    return QZ;

                case eIncidentType.NetScalerStress:
                    return HY;

                case eIncidentType.LoadBalancerStress:
                    return FY;

                case eIncidentType.LBServiceGroupStress:
                    return LY;

                case eIncidentType.LBServiceStress:
                    return JZ;

                case eIncidentType.GatewayStress:
                    return VZ;

                case eIncidentType.EventEntryRecieved:
                    return EP;

                case eIncidentType.ProcessStarted:
                    return JE;

                case eIncidentType.ProcessExited:
                    return Q;

                case eIncidentType.UserLoggedOn:
                case eIncidentType.UserLoggedOff:

                    return IE;

                case eIncidentType.SessionStateChanged:
                    return DP;

                case eIncidentType.ComputerDown:
                    return MP;

                case eIncidentType.ScheduledSnapshot:
                    return PW;


                // Callers get null for any type not listed above and must handle it before using
                // the result.
                default:
                    return null;

            }
        }

        /// <summary>
        /// Sets Visible to false on all 24 tab fields. A C# chained assignment evaluates right to
        /// left, so every field in each chain receives the same false. A tab added to the field
        /// list but not here would stay visible next to the newly selected one.
        /// </summary>
        void HideAll() 
        {
            MP.Visible = PW.Visible = false;
            DP.Visible =
                IE.Visible =
                JE.Visible =
                Q.Visible =
                EP.Visible =
                QZ.Visible =
                ZZ.Visible =
                VZ.Visible =
                JZ.Visible =
                LY.Visible =
                FY.Visible =
                HY.Visible =
                NC.Visible =
                XC.Visible =
                ZC.Visible =
                EC.Visible =
                IW.Visible =
                UW.Visible =
                TB.Visible =
                AB.Visible =
                XV.Visible =
                LV.Visible = false;
        }

        /// <summary>
        /// Every operation type except RequestedViewChanged is ignored. The Tag is cast directly,
        /// so a Tag of another type throws InvalidCastException. That exception is caught below
        /// together with anything ChangeView throws.
        /// </summary>
        void OnToolBarOperation(object sender, ToolBarOperationEventArgs<eToolBarIncidentsOperations> PerformanceEventArgs)
        {
            try
            {
                if (PerformanceEventArgs.OperationInfo.OperationType == eToolBarIncidentsOperations.RequestedViewChanged)
                {
                    ChangeView((global::IncidentsViewer.EventsArgs.ChangeIncidentViewEventArgs)PerformanceEventArgs.OperationInfo.Tag);
                }
            }
            catch (Exception exc)
            {
                // Logs through the class's static log4net logger and then shows a message box with
                // the text that sxDebug.GetRecursiveException builds from the exception.
                J.Error("Error during perform groups by operation.", exc);
                DevComponents.DotNetBar.MessageBoxEx.Show("Error during perform groups by operation." + "\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(exc));
            }
        }

        void ChangeView(global::IncidentsViewer.EventsArgs.ChangeIncidentViewEventArgs EventArgs) 
        {
            // Hiding first means at most one tab is visible after the switch. A type with no case,
            // including an integer outside the enum, leaves all tabs hidden, yet
            // CurrentIncidentsView still records it.
            this.HideAll();

            int iViewId = EventArgs.ViewId;
            // The id is cast without a range check. For example, an id equal to
            // eIncidentType.HostStress reaches the HostStress case and shows QZ.
            eIncidentType eIncidentType = (eIncidentType)EventArgs.IncidentTypeId;
            CurrentIncidentsView = eIncidentType;

            switch (eIncidentType) 
            {
                case eIncidentType.FolderStress:
                    IW.Visible = true;
                    break;
                case eIncidentType.ComputerStress:
                    UW.Visible = true;
                    break;
                case eIncidentType.SessionStress:
                    TB.Visible = true;
                    break;
                case eIncidentType.ProcessStress:
                    AB.Visible = true;
                    break;
                case eIncidentType.AccountStress:
                    XV.Visible = true;
                    break;

                case eIncidentType.ExecutableStress:
                    LV.Visible = true;
                    break;
                case eIncidentType.DatastoreStress:
                    EC.Visible = true;
                    break;
                case eIncidentType.DSHAStress:
                    ZC.Visible = true;
                    break;
                case eIncidentType.VDiskStress:
                    XC.Visible = true;
                    break;
                case eIncidentType.LogicalDiskStress:
                    NC.Visible = true;
                    break;

                case eIncidentType.NetScalerStress:
                    HY.Visible = true;
                    break;
                case eIncidentType.LoadBalancerStress:
                    FY.Visible = true;
                    break;
                case eIncidentType.LBServiceGroupStress:
                    LY.Visible = true;
                    break;
                case eIncidentType.LBServiceStress:
                    JZ.Visible = true;
                    break;
                case eIncidentType.GatewayStress:
                    VZ.Visible = true;
                    break;
                case eIncidentType.NICStress:
                    ZZ.Visible = true;
                    break;
                case eIncidentType.HostStress:
                    QZ.Visible = true;
                    break;

                case eIncidentType.EventEntryRecieved:
                    EP.Visible = true;
                    break;

                case eIncidentType.ProcessStarted:
                    JE.Visible = true;
                    break;

                case eIncidentType.ProcessExited:
                    Q.Visible = true;
                    break;

                // Both logon and logoff views show the same tab, matching MapToolBarGroupItem,
                // which returns IE for either type.
                case eIncidentType.UserLoggedOn:
                case eIncidentType.UserLoggedOff:
                    IE.Visible = true;
                    break;
                
                case eIncidentType.SessionStateChanged:
                    DP.Visible = true;
                    break;

                case eIncidentType.ComputerDown:
                    MP.Visible = true;
                    break;

                case eIncidentType.ScheduledSnapshot:
                    PW.Visible = true;
                    break;
            }

            // Repaints the control and its children at once, so the changed visibility shows
            // without waiting for a later paint.
            this.Refresh();
        }
        #endregion

        /// <summary>
        /// The component container is disposed only when disposing is true, meaning a call through
        /// Dispose() and not the finalizer. The base class is then always given the chance to
        /// release the control's own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (W != null)) {
                W.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One logger shared by all instances, named after the declaring type found through
        /// reflection when the type is initialized.
        /// </summary>
        private static readonly log4net.ILog J = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The incident type whose group-by tab was last requested.
        /// </summary>
        private eIncidentType CurrentIncidentsView;

        /// <summary>
        /// Holds components released in Dispose. While it stays null, Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer W = null;

        // One group-by tab per incident type (see MapToolBarGroupItem).
        private TabItem IW, UW, TB, AB, XV, LV, EC, ZC, XC, NC, ZZ, QZ, HY, FY, LY, JZ, VZ, EP, JE, Q, IE, DP, MP, PW;
    }
}
