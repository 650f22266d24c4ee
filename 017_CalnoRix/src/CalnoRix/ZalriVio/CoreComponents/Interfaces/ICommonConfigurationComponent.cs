namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// A module of the common configuration (the configuration that the organization's consoles
    /// and monitors share).
    /// </summary>
    public interface ICommonConfigurationComponent : IBaseConfigurationComponent
    {
    }
}
