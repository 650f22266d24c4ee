/*
 * Maps a master-client Identifier onto the master web-service MasterIdentifier contract. Each
 * field is copied to the property of the same name, except ClientId, which becomes CallerId.
 */
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.Converters
{
    public static class MasterWS2MasterBrokerConverter
    {
        public static CalnoRix.ZalriVio.MasterService.Contracts.MasterIdentifier Convert2MasterWSType(Calnorix.ZalriVio.Master.Client.Identifier identifier)
        {
            return new CalnoRix.ZalriVio.MasterService.Contracts.MasterIdentifier()
            {
                CallerId = identifier.ClientId,
                IsMonitor = identifier.IsMonitor,
                IsVMwareCustomer = identifier.IsVMwareCustomer,
                MonitorId = identifier.MonitorId,
                NotifierDescription = identifier.NotifierDescription,
                OrganizationId = identifier.OrganizationId,
                OrganizationName = identifier.OrganizationName
            };
        }
    }
}
