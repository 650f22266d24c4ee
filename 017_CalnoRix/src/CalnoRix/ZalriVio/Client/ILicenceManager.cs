/*
 * Activates licenses, reads license history and starts trial periods. Every method follows the
 * same pattern: a typed request plus an OperationResponseCallBack that receives the outcome.
 */
namespace CalnoRix.ZalriVio.Client
{
    using global::ZalriVio.WCFConnector.Engines;
    using LibUserManagement.DataContracts.License;
    using UserManagement.DataContracts;

    public interface ILicenceManager
    {
        #region Methods

        void ActivateLicense(ActivateLicenseRequest request, OperationResponseCallBack callback);

        void GetLicenseHistory(GetLicenseHistoryRequest request, OperationResponseCallBack callback);

        void StartAATrialPeriod(StartAATrialPeriodRequest request, OperationResponseCallBack callback);

        void StartSolveTrialPeriod(StartSolveTrialPeriodRequest request, OperationResponseCallBack callback);
        void StartClientMetricsTrialPeriod(StartClientMetricsTrialPeriodRequest request, OperationResponseCallBack callback);

        #endregion
    }
}
