/*
 * Declares a WCF contract with one parameterless operation that returns nothing.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    [ServiceContract]
    public interface IBelmeZoClient
    {
        [OperationContract]
        void EmptyOperation();
    }
}
