/*
 * Try-pattern read of a stored login response, paired with Save to store one.
 */
using ZalriVio.WCFConnector.Engines;

namespace paConsole.UI.LoginWizards
{

    public interface ILoginResponseProvider
    {
        bool TryGet(out ApplicationLoginResponse token);

        void Save(ApplicationLoginResponse token);
    }
}
