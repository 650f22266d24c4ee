namespace paConsole.UI.Wizards
{
    /// <summary>
    /// The computer's role in its domain, as WMI's Win32_ComputerSystem.DomainRole numbers it;
    /// NOT_AVAILABLE stands for a role that could not be read.
    /// </summary>
    public enum e_DomainRole
    {
        NOT_AVAILABLE = -1,
        STANDALONE_WORKSTATION = 0,
        STAND_ALONE_SERVER = 2
    }
}
