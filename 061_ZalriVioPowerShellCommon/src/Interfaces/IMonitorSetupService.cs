/*
 * WCF duplex contract for monitor setup: the service runs setup steps and sends trace text back
 * through the IMonitorSetupClient callback, and each step returns an InstallResult.
 */
using System.ServiceModel;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IMonitorSetupClient
    {
        /// <summary>
        /// Marked one-way, so the service sends each trace line without waiting for the client to
        /// process it or reply.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Trace(string data);
    }

    [ServiceContract(CallbackContract = typeof(IMonitorSetupClient))]
    public interface IMonitorSetupService : IPowershellService
    {
        [OperationContract]
        InstallResult PushMandatoryCloudSpecs(CloudConnectionSpecs specs);

        [OperationContract]
        InstallResult CreateNewOrganization(CreateNewOrganizationSpecs specs);

        [OperationContract]
        InstallResult CompleteSetupAndLogin(AddMonitorSpecs specs);

        [OperationContract]
        InstallResult RemoveMonitor();

        [OperationContract]
        InstallResult AuditDetails(AuditDetailsSpecs specs);
    }
}
