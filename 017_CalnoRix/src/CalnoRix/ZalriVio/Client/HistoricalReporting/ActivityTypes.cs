/*
 * Flags enum of activity kinds whose values are distinct powers of two, so they can be combined.
 */
using System;
using Castle.Windsor;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Components;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using log4net.Util;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// With Flags, Packets | Streaming equals 3 and prints as "Packets, Streaming". Test membership
    /// with HasFlag or a bitwise AND, not with equality. No member is 0, so an empty set has no
    /// name.
    /// </summary>
    [Flags]
    public enum ActivityTypes
    {
        Packets = 1,
        Streaming = 2
    }
}
