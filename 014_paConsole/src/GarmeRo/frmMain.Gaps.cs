using log4net;
using CalnoRix.ZalriVio.Client.Config;
using ZalriVio.TrayMessage;

namespace GarmeRo
{
    public partial class frmMain
    {
        private static readonly ILog itsLog = LogManager.GetLogger(typeof(frmMain));
        private static readonly ILog Log = LogManager.GetLogger(typeof(frmMain));

        /// <summary>
        /// The main view preferences of the private configuration, or their defaults when the
        /// configuration is not there (LoadMainViewPreferences).
        /// </summary>
        private MainViewPreferences itsMainViewPreferences;

        /// <summary>
        /// The tray balloons the form shows (InitSystemTrayMessages), and the one shown last.
        /// </summary>
        private TrayMessage itsStandardTrayMessage;
        private TrayMessage itsStressTrayMessage;
        private TrayMessage itsAppHideTrayMessage;
        private TrayMessage itsActiveTrayMessage;

        /// <summary>
        /// The splitter distance kept when the left panel is collapsed, put back when it is restored.
        /// </summary>
        private int itsLastSplitterDistance;
        private int itsRibbonNormalHeight;

        private bool itsIsMinimized;
        private bool itsCtrlHasBeenPressed;
        private bool itsIsFormLoaded;
        private bool itsSkipClosingConfirmationFormDialog;
        private bool itsRdpRibbonExpanded;
        private bool itsIncidentsRibbonExpanded;
        private bool m_isChooseColumnsInvoked;
    }
}
