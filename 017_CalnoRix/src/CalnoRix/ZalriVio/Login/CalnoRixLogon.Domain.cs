/*
 * Holds the class that carries a simulated login response with an event.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;

using CalnoRix;
using CalnoRix.General;
using CalnoRix.Net;
using CalnoRix.ExportToPlatforms;
using CalnoRix.DS;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using UserManagement.DataContracts;
using ZalriVio.Unlicensed.PA;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Login
{
    public class SimulateLoginLogoffEventArgs : EventArgs
    {     
        /// <summary>
        /// There is no constructor, so this stays null until whoever raises the event assigns it;
        /// handlers must allow for null.
        /// </summary>
        public SimulateLogInResponse loginResponse { get; set; }
    }
}
