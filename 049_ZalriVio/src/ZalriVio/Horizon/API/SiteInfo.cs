namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// One site of the pod federation.
    /// </summary>
    public class SiteInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
