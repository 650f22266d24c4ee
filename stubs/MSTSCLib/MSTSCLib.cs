// Stands in for the interop assembly of the Remote Desktop ActiveX control (namespace MSTSCLib):
// the settings objects the console sets before connecting, and the extended disconnect reasons.
namespace MSTSCLib
{
    public enum ExtendedDisconnectReasonCode
    {
        exDiscReasonNoInfo = 0,
        exDiscReasonAPIInitiatedDisconnect = 1,
        exDiscReasonServerDeniedConnection = 7,
    }

    /// <summary>The advanced settings of a connection (IMsRdpClientAdvancedSettings and its later versions).</summary>
    public interface IMsRdpClientAdvancedSettings
    {
        string ClearTextPassword { set; }
        int RDPPort { get; set; }
        bool ConnectToServerConsole { get; set; }
        bool ConnectToAdministerServer { get; set; }
        bool SmartSizing { get; set; }
        bool RedirectClipboard { get; set; }
        bool RedirectDrives { get; set; }
        bool RedirectPorts { get; set; }
        bool RedirectPrinters { get; set; }
        bool RedirectSmartCards { get; set; }
        bool EnableCredSspSupport { get; set; }
        uint AuthenticationLevel { get; set; }
    }

    /// <summary>The secured settings of a connection (IMsRdpClientSecuredSettings).</summary>
    public interface IMsRdpClientSecuredSettings
    {
        string StartProgram { get; set; }
        string WorkDir { get; set; }
        int AudioRedirectionMode { get; set; }
        int KeyboardHookMode { get; set; }
    }
}
