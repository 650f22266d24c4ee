/*
 * Exposes license operations by forwarding each trial-period request to the private logon session
 * controller, tagged with its own operation type. The callback is passed on unchanged, so any
 * result reaches the caller through the controller. Activation and history requests are accepted
 * but have empty bodies here.
 */
using LibUserManagement.DataContracts.License;
using CalnoRix.ZalriVio.SessionProviders;
using UserManagement.DataContracts;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    /// <summary>
    /// Manager for wokring with licenses.
    /// </summary>
    public class PrivateLicenseManager : ILicenceManager
    {
        /// <summary>
        /// _engine member.
        /// </summary>
        private paConsoleEngine _engine;
        /// <summary>
        /// _controllerBase member.
        /// </summary>
        private IPrivateLogonSessionController _controllerBase;

        /// <summary>
        /// Constructor that accept argument and initite member with a new value.
        /// </summary>
        /// <param name="engine">paConsoleEngine object</param>
        /// <param name="logonController">IPrivateLogonSessionController object</param>
        public PrivateLicenseManager(paConsoleEngine engine, IPrivateLogonSessionController logonController)
        {
            this._engine = engine;
            // The controller must be non-null, because every trial method dereferences it without
            // a check.
            this._controllerBase = logonController;
        }

        #region ILicenceManager
        public void ActivateLicense(ActivateLicenseRequest request, OperationResponseCallBack callback)
        {
        }

        public void GetLicenseHistory(GetLicenseHistoryRequest request, OperationResponseCallBack callback)
        {
        }

        public void StartAATrialPeriod(StartAATrialPeriodRequest request, OperationResponseCallBack callback)
        {
            // The operation type is what tells the controller which trial to start; the request
            // and callback are forwarded untouched.
            _controllerBase.StartOperation(PrivateOperationType.StartTrialPeriodForAA, request, callback);
        }

        public void StartSolveTrialPeriod(StartSolveTrialPeriodRequest request, OperationResponseCallBack callback)
        {
            // Same forwarding as the AA trial, but it selects the Solve trial operation type.
            _controllerBase.StartOperation(PrivateOperationType.StartTrialPeriodForSolve, request, callback);
        }

        public void StartClientMetricsTrialPeriod(StartClientMetricsTrialPeriodRequest request, OperationResponseCallBack callback)
        {
            // Same forwarding again, this time with the client metrics trial operation type.
            _controllerBase.StartOperation(PrivateOperationType.StartTrialPeriodForClientMetrics, request, callback);
        }

        #endregion
    }
}
