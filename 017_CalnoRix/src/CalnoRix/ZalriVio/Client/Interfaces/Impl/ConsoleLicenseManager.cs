namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    using System;
    using global::ZalriVio.WCFConnector.Engines;
    using LibUserManagement.DataContracts.License;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.SessionProviders;
    using UserManagement.DataContracts;

    /// <summary>
    /// Console license manager
    /// </summary>
    public class ConsoleLicenseManager : ILicenceManager
    {
        #region Private Fields

        /// <summary>
        /// All licence operations are forwarded to this engine, which performs them and reports
        /// back through each request's callback.
        /// </summary>
        private LogInEngine engine;

        #endregion

        #region Public Properties

        /// <summary>
        /// Stored for callers; none of the operations below use it.
        /// </summary>
        public IZalriVioSessionProvider sessionProvider { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsoleLicenseManager"/> class.
        /// </summary>
        /// <param name="engine"> The engine. </param>
        /// <param name="sessionProvider">Zalrivio session that needed for making request</param>
        public ConsoleLicenseManager(LogInEngine engine, IZalriVioSessionProvider sessionProvider)
        {
            this.engine = engine;
            this.sessionProvider = sessionProvider;
        }

        #endregion

        #region ILicenceManager Members

        /// <summary>
        /// Activates the license.
        /// </summary>
        /// <param name="request">The request. </param>
        /// <param name="callback">The callback. </param>
        public void ActivateLicense(ActivateLicenseRequest request, OperationResponseCallBack callback)
        {
            // Each public operation only wraps its request in an OperationRequest and returns at
            // once; the result arrives through the callback.
            this.StartOperation(OperationType.ActivateLicense, request, callback);
        }

        /// <summary>
        /// Gets the license history.
        /// </summary>
        /// <param name="request">The request. </param>
        /// <param name="callback">The callback. </param>
        public void GetLicenseHistory(GetLicenseHistoryRequest request, OperationResponseCallBack callback)
        {
            this.StartOperation(OperationType.GetLicenseHistory, request, callback);
        }

        /// <summary>
        /// Starts the trial period for AA.
        /// </summary>
        /// <param name="request">The request. </param>
        /// <param name="callback">The callback. </param>
        public void StartAATrialPeriod(StartAATrialPeriodRequest request, OperationResponseCallBack callback)
        {
            this.StartOperation(OperationType.StartTiralPeriodForAA, request, callback);
        }

        /// <summary>
        /// Start trial period for ZalriVio Solve
        /// </summary>
        /// <param name="request">Request to start the trial license</param>
        /// <param name="callback">Callback to trigger on response</param>
        public void StartSolveTrialPeriod(StartSolveTrialPeriodRequest request, OperationResponseCallBack callback)
        {
            this.StartOperation(OperationType.StartTiralPeriodForSolve, request, callback);
        }

        /// <summary>
        /// Start trial period for client metrics
        /// </summary>
        /// <param name="request">Request to start the trial license</param>
        /// <param name="callback">Callback to trigger on response</param>
        public void StartClientMetricsTrialPeriod(StartClientMetricsTrialPeriodRequest request, OperationResponseCallBack callback)
        {
            this.StartOperation(OperationType.StartTrialPeriodForClientMetrics, request, callback);
        }

        /// <summary>
        /// Starts the operation.
        /// </summary>
        /// <param name="type">The type. </param>
        /// <param name="request">The request. </param>
        /// <param name="callback">The callback. </param>
        public void StartOperation(OperationType type, object request, OperationResponseCallBack callback)
        {
            this.StartOperation(type, request, null, callback);
        }

        /// <summary>
        /// The tag is always null from this class; it is kept on the request so the engine can
        /// carry it through to the response.
        /// </summary>
        private void StartOperation(OperationType type,
                                    object request,
                                    object tag,
                                    OperationResponseCallBack callback)
        {
            OperationRequest opRequest = new OperationRequest();
            opRequest.Type = type;
            opRequest.Request = request;
            opRequest.CallBack = callback;
            opRequest.Tag = tag;
            // A new OperationRequest is built per call, so concurrent operations do not share
            // state here.
            this.engine.StartOperation(opRequest);
        }
        #endregion
    }
}
