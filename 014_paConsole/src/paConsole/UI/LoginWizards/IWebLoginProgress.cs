/*
 * Two text setters, one for progress text and one for splash text.
 */
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    public interface IWebLoginProgress
    {
        void SetText(string redirectToDexLogin);
        void SetSplashText(string url);
    }
}
