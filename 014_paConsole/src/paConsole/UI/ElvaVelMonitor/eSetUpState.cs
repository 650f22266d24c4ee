/*
 * Six setup-check states, numbered implicitly 0 to 5 in declared order.
 */
namespace paConsole.UI.ElvaVelMonitor
{
  public enum eSetUpState
  {
    ServiceExistence,
    Ping,
    RPC,
    WMI,
    OSCompatability,
    Framework,
  }
}
