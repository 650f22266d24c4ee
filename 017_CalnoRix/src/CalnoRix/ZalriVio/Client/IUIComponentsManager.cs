/*
 * Controls whether UI components are enabled. The Enabled property can be set directly, and the
 * two notify methods report when configuration is loaded or unloaded. EvaluateEnable asks the
 * implementation to recompute the enabled state itself.
 */
using CalnoRix.ZalriVio.BusinessLogic;
using CalnoRix.ZalriVio.Monitor;
using CalnoRix.ZalriVio.OperationBase;
using CalnoRix.ZalriVio.Plugin;
using CalnoRix.ZalriVio.Storage;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVioEvents.Lib;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.SubNavigation;
using CalnoRix.Logging;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.DiagnosticsView.View;
using CalnoRix.ZalriVio.Installer;
using CalnoRix.ZalriVio.LBManagement;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.ZalriVio.DiagnosticsView.Model;
using CalnoRix.ZalriVio.WCF;
using CalnoRix.ZalriVio.ApplicationCore.View;
using CalnoRix.ZalriVio.Interactive.ViewModel;
using CalnoRix.ZalriVio.Interactive;

namespace CalnoRix.ZalriVio.Client
{
    public interface IUIComponentsManager
    {
        /// <summary>
        /// Settable directly, unlike the recomputation done by EvaluateEnable.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Paired with NotifyConfigurationUnloaded.
        /// </summary>
        void NotifyConfigurationLoaded();

        void NotifyConfigurationUnloaded();

        void EvaluateEnable();
    }
}
