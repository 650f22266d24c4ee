/*
 * Extends the base helper with a check whether a site name is already taken.
 */
namespace paConsole.UI.ElvaVelMonitor
{
    public interface ICUClusterSiteNameUIBLLHelper : ICUClusterBaseUIBLLHelper
    {
        bool DoesSiteNameExists(string name);
    }
}
