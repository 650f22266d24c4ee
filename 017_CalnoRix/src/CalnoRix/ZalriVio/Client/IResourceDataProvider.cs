namespace CalnoRix.ZalriVio.Client
{
    using System.IO;

    /// <summary>
    /// Provides resource data by the resource index
    /// </summary>
    public interface IResourceDataProvider
    {
        /// <summary>
        /// Gets the resource name
        /// </summary>
        string ResourceName { get; }

        /// <summary>
        /// Gets the stream of the data for the selected resource
        /// </summary>
        Stream GetStream();
    }
}
