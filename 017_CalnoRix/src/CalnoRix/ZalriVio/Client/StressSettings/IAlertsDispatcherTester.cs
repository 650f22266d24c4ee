/*
 * Declares an asynchronous test of a TriggerAction, yielding an AlertsDispatcherTestResult.
 */
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
    public interface IAlertsDispatcherTester
    {
        Task<AlertsDispatcherTestResult> TestIncident(TriggerAction action);
    }
}
