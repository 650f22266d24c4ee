/*
 * Picks one string from a synchronized map of service URLs and reports its ServiceTypeEnum through
 * an out parameter.
 */
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public interface IServiceTypeResolver
    {
        string Resolve(SynchronizedDictionary<string, string> servicesUrl, out ServiceTypeEnum serviceTypeEnum);
    }
}
