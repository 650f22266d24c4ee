/*
 * Dictionary subclass that adds no members of its own.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    public class RecordsReverseLookup<Tkey, Tvalue> : Dictionary<Tkey, Tvalue>
    {
    }
}
