/*
 * Enumerates five chat message kinds numbered 0 through 4; each Description attribute repeats its
 * member name exactly, so the description text equals ToString() output.
 */
using CalnoRix.ZalriVio.Client.Records;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Instructions
{
    public enum ChatMessageTypes
    {
        [Description("WriteMessage")]
        WriteMessage = 0,
        [Description("accounts")]
        accounts,
        [Description("close")]
        close,
        [Description("IsKeepAlive")]
        IsKeepAlive,
        [Description("IsStarted")]
        IsStarted
    }
}
