namespace CalnoRix.ZalriVio.Config.Interfaces
{
    /// <summary>
    /// A configuration item that names itself and its icon, for the audit log and the failures of
    /// an update.
    /// </summary>
    public interface IDescriptionConfigurationItem
    {
        string GetDescriptionItem();

        ConfigurationItemIconType GetIconType();
    }
}
