namespace ZalriVio.ConfigurationModels.Abstractions
{
    /// <summary>
    /// A configuration model that the configuration service stores and finds by its key.
    /// </summary>
    public interface ICoreKeyedModel
    {
        string GetKey();
    }
}
