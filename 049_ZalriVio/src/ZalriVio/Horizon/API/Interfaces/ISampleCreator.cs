/*
 * Builds SampleEventArgs from ViewData and can be Reset.
 */
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface ISampleCreator
    {
        void Reset();

        SampleEventArgs GetSampleEventArgs(ViewData data);
    }
}
