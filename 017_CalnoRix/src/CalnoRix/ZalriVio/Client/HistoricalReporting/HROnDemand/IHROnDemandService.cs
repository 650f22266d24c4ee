/*
 * WCF service contract for on-demand control of historical reporting. It covers start and stop,
 * entering and leaving redundancy mode, reading the state, and forcing a new package or a new
 * chain.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.HROnDemand
{
    [ServiceContract]
    public interface IHROnDemandService
    {
        [OperationContract]
        void Start();
        [OperationContract]
        void Stop();

        [OperationContract]
        void EnterRedundancyMode();
        [OperationContract]
        void ExitRedundancyMode();

        [OperationContract]
        HistoricalReportingState GetState();
        /// <summary>
        /// These operations are request-reply by default, so even a void call waits for the
        /// service's reply.
        /// </summary>
        [OperationContract]
        void StartNextPackage();
        [OperationContract]
        void StartNewChain();
    }
}
