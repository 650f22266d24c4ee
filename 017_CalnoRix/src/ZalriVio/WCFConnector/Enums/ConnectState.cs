/*
 * Two namespaces share this file: login mode and connection state for the connector enums, plus
 * running mode and restriction-crossing outcomes for the engines.
 */
namespace ZalriVio.WCFConnector.Enums
{
    public enum e_LoginModes { Online, Offline}
    public enum ConnectState {Disconnected, Connected }
}

namespace ZalriVio.WCFConnector.Engines
{
    public enum RunningStatus { ExecutableMode, ServiceMode }
    public enum eRestrictionCrossedStatus { CrossIsOk, ShowWarningMessage, ShowMessageAndStopRunning, FirstWarning, SecondWarning}
}
