/*
 * Event arguments that carry only a settable WcfDorveTiaClientManager for handlers of events using
 * this type.
 */
using System;
using log4net;
using libCalnoRixCommonLIB;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.UIInfrastructure;
using CalnoRix.ZalriVio.UIInfrastructure.TypeConverters;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AutoRemediation
{
	public class MonitorConfigurationErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Stays null unless the code raising the event sets it.
		/// </summary>
		public WcfDorveTiaClientManager MonitorClient { get; set; }
	}
}
