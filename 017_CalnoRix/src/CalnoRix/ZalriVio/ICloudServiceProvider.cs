/*
 * Generic contract for a cloud services consumer that can also build a service of type T.
 */
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio
{
    public interface ICloudServiceProvider<T> : ICloudServicesConsumer
    {
        T CreateService();
    }
}
