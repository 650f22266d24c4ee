namespace CalnoRix.Common
{
    /// <summary>
    /// An item that belongs to a site, known by the site's id.
    /// </summary>
    public interface ISiteItem
    {
        string SiteId { get; }
    }
}
