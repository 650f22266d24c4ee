namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// What the login wizard was opened for. Automatic login and the always-offline file are
    /// tried only when it was opened to log in.
    /// </summary>
    public enum LoginMode
    {
        Login
    }
}
