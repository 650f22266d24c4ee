/*
 * Returns a collection of child paRecord objects.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IChildrenProvider
    {
        ICollection<paRecord> GetChildrens();
    }
}
