/*
 * Fetches a Version asynchronously, the kind IServicesProvider and IUrlProvider take.
 */
using System;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IVersionService

    {
        Task<Version> GetVersion();
    }
}
