/*
 * Supplies request and cancellation timeouts for each RequestMode of configuration service calls,
 * plus a health-check timeout that does not depend on the mode.
 */
using System;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public interface IConfigurationServiceClientTimeOutsProvider
    {
        TimeSpan GetConfigurationServiceRequestTimeout(RequestMode mode);
        TimeSpan GetConfigurationServiceRequestCancellationTimeout(RequestMode mode);
        TimeSpan CheckHealthTimeout { get; }
    }
}
