namespace NutanixDomain
{
    /// <summary>
    /// Common base of every entity that a Prism reply lists. Entities that carry a stats map
    /// override getStats to read a figure from it; the others have no stats and read 0.
    /// </summary>
    public abstract class BaseEntity
    {
        public virtual double getStats(string keyName)
        {
            return 0;
        }
    }
}
