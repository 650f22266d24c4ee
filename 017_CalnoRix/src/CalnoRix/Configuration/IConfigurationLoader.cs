using CalnoRix.Communication;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Loads stored configuration; the program registers its loader with ServiceDirector.
    /// </summary>
    public interface IConfigurationLoader
    {
        ProxySettings LoadProxySettings(string path);
    }
}
