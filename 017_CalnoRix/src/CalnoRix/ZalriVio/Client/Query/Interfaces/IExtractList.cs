/*
 * A single method that produces a list of strings.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Query.Interfaces
{
    public interface IExtractList
    {
        List<string> ExtractList();
    }
}
