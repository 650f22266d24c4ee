/*
 * Extends IConfigurationLoader with loading the login configuration, a credentials-issue check and
 * recording a load error with its exception.
 */
using CalnoRix.Configuration;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IZalriVioConfigurationLoader : IConfigurationLoader
    {
        LogInConfiguration LoadLoginConfiguration();

        bool HasCredsIssues();

        void SetError(eConfigurationLoadError errType, System.Exception exp);
    }
}
