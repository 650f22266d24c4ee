/*
 * Maps a URL string to a primary connection id string.
 */
using System.Threading;
using CalnoRix.ZalriVio.Util;
using CalnoRix.ZalriVio.Configuration.Common.Client;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Folders.Interfaces
{
    public interface IObviNexHelper
    {
        string GetPrimaryConnectionId(string url);
    }
}
