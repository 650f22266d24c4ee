using CalnoRix.ZalriVio.Client.Interfaces;

namespace FolderTreeSync
{
    /// <summary>
    /// A cloud service that the console engine keeps (the instructions service provider): it is
    /// told of the session's servers as every other cloud services consumer.
    /// </summary>
    public interface ConsoleServices : ICloudServicesConsumer
    {
    }
}
