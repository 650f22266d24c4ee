using System;
using System.Xml.Serialization;
using System.ComponentModel;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Config;
using CalnoRix.ZalriVio.Common;


namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Critical error occured in the client
    /// </summary>
    public delegate void dlgClientCriticalError(paClientCommAgent oClient, Exception exp);

    /// <summary>
    /// Client state (e.g. disconnection/error) has been changed
    /// </summary>
    public delegate void dlgClientStateChanged(paClientCommAgent oClient, eClientState eClientState);
           
    /// <summary>
    /// Remote Name was changed (reresolved after Name Change event)
    /// </summary>
    public delegate void dlgClientRemoteNameResolved(paClientCommAgent oClient, System.ComponentModel.CancelEventArgs e);
}
