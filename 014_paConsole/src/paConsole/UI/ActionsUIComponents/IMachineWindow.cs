/*
 * Exposes a machine's name and an optional Guid, which may be null, plus a graceful close request.
 */
using System;


namespace paConsole.UI.ActionsUIComponents
{
    public interface IMachineWindow
    {
        string MachineName { get; }
        Guid? MachineGuid { get;}
        void CloseGracefully();
    }
}
