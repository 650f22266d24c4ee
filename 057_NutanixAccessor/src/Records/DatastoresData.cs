/*
 * Datastore data set: a dictionary of Datastore objects keyed by string.
 */
using NutanixDomain;
using System.Collections.Generic;

namespace NutanixAccessor.Records
{
    public class DatastoresData : BaseData
    {
        public Dictionary<string, Datastore> Datastore { get; set; }
    }
}
