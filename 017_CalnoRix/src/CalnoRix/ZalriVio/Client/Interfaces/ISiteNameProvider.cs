/*
 * Maps an ISiteItem to a site name string.
 */
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ISiteNameProvider
    {
        string GetSiteNameByID(ISiteItem mdi);
    }
}
