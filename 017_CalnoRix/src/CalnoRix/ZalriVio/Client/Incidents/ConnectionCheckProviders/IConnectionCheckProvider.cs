/*
 * Contract with one method that reports a connection check as a bool.
 */
namespace CalnoRix.ZalriVio.Client.Incidents.ConnectionCheckProviders
{
    public interface IConnectionCheckProvider
    {
        bool CheckConnection();
    }
}
