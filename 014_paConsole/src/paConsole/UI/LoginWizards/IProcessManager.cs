/*
 * Opens a URL in a browser and takes an action for when it closes.
 */
using System;

namespace paConsole.UI.LoginWizards
{
    public interface IProcessManager
    {
        void OpenBrowser(string url, Action onclose);
    }
}
