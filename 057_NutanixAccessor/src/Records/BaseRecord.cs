using NutanixDomain;

namespace NutanixAccessor.Records
{
    /// <summary>
    /// One request of a collection cycle: each kind of record knows which entity list to fetch
    /// and how to page through it.
    /// </summary>
    public abstract class BaseRecord
    {
        public abstract BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api);
    }
}
