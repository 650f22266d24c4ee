namespace ZalriVio.IndependentSites.Client
{
    /// <summary>
    /// The independent sites service. Its calls take contracts that no file defines yet, so none is declared here.
    /// </summary>
    public interface IIndependentSitesClient
    {
    }
}
