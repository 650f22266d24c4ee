/*
 * A dialog that lets the user start a Remote DX trial for one environment, or decline it. Init
 * must run before the start button is used: it resolves the license manager from ServiceDirector,
 * stores the environment id, and overwrites the designer's button text. The button sends a
 * StartClientMetricsTrialPeriodRequest through the license manager, with StartTrialResultHandler
 * as the callback. That handler normalizes either response type, then either shows an error or
 * refreshes the current session's license, and closes the dialog with DialogResult.OK. Declining
 * closes the dialog with DialogResult.Cancel.
 */
using ZalriVio.WCFConnector.Engines;
using LibUserManagement.DataContracts.License;
using StartClientMetricsTrialPeriodResponse = LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodResponse;
using log4net;
using paConsole.UI;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.LicenseUi;
using CalnoRix.General;
using CalnoRix.Services;
using CalnoRix.UMPrivateCloud.Lib.Data;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CalnoRix.ZalriVio.SessionProviders;

namespace paConsole.UI.ClientMetrics
{
    public partial class frmClientMetricsStartTrial : Syncfusion.Windows.Forms.MetroForm
    {
        public frmClientMetricsStartTrial()
        {
            InitializeComponent();
        }

        #region Private Members

        private static readonly ILog log = LogManager.GetLogger("paConsole.UI.Dialogs.ucLicensing");

        /// <summary>
        /// Init assigns this to btnStartTrial, replacing the text set in InitializeComponent.
        /// </summary>
        private const string startTrialString = "Start my Free 21-day trial";
       
        private paConsoleEngine _paConsoleEngine;
        /// <summary>
        /// This must be set by Init before the start button is clicked.
        /// </summary>
        private ILicenceManager _licenseManager;
        private string _envGuid;

        #endregion Private Members

        #region Public Methods

        //Init the dialog with engine , license manager 
        public void Init(string envGuid)
        {
            // The as cast leaves the engine null if the registered IServiceProvider is not a
            // paConsoleEngine.
            _paConsoleEngine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
            _licenseManager = ServiceDirector.GetService<ILicenceManager>();
            _envGuid = envGuid;
            btnStartTrial.Text = startTrialString;
        }

        #endregion Public Methods

        #region Private Methods
        private void StartTrial_Button_Click(object sender, EventArgs e)
        {
            try
            {
                //Start endpoint trial 
                StartClientMetricsTrialPeriodRequest request = new StartClientMetricsTrialPeriodRequest
                {
                    EnvironmentId = _envGuid
                };
                // The outcome arrives through StartTrialResultHandler, not a return value. Only
                // exceptions thrown by this call are caught here; they are wrapped and rethrown
                // out of the click handler.
                _licenseManager.StartClientMetricsTrialPeriod(request, StartTrialResultHandler);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during StartClientMetricsTrialPeriod.", ex);
            }
        }

        private void StartTrialResultHandler(OperationResponse operationResponse)
        {

            string errorMessageText = string.Format("Failed to start Remote DX trial. Please contact support.\r\n{0}",
                operationResponse.ErrorData);
            try
            {
                // When this helper returns true, the handler stops here without touching the
                // dialog.
                if (sxGeneralHelper.QueueSafeInvoke(this, operationResponse))
                    return;
                if (operationResponse == null)
                    return;

                // A null or unrecognized payload converts to null and is treated as a failure.
                var response = ConvertToCommonStartLicenseResponse(operationResponse.Response);
                if (response == null || !response.IsSuccess)
                {
                    MessageBox.Show(errorMessageText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (response != null && response.IsSuccess)
                {
                    //Refresh the license
                    var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
                    sessionProvider.CurrentSession.RefreshLicense();
                }
                // This is reached both on success and after the failure message, so the dialog
                // closes with OK either way; only an exception keeps it open.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their inner chain and shown with the same error
                // message, and the dialog is not closed.
                var prettyErrorMessage = string.Format("Error during StartClientMetricsTrialPeriod.\n{0}",
                    sxDebug.GetRecursiveException(ex));
                log.Error(prettyErrorMessage);
                MessageBox.Show(errorMessageText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Returns the public response type as it is, or copies IsSuccess from a
        /// PrivateStartClientMetricsTrialPeriodResponse into a new one. Any other object, or null,
        /// returns null.
        /// </summary>
        private StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse ConvertToCommonStartLicenseResponse(object operationResponseResponse)
        {
            var response = operationResponseResponse as StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse;
            if (response == null)
            {
                var privateStartLicenseResponse = operationResponseResponse as PrivateStartClientMetricsTrialPeriodResponse;
                if (privateStartLicenseResponse != null)
                {
                    response = new StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse
                    {
                        IsSuccess = privateStartLicenseResponse.IsSuccess
                    };
                }
            }
            return response;
        }

        /// <summary>
        /// The designer wires this to the Click event of the lblDontStartTrial label.
        /// </summary>
        private void GetSolve_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void EmailText_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the system's default mail handler through a mailto URI. Failures are only
                // logged, and nothing is shown to the user.
                Process.Start("mailto:sales@vendor.example");
            }
            catch (Exception ex)
            {
                log.Error("Failed during mailto for Solve.", ex);
            }
        }

        #endregion Private Methods
    }
}
