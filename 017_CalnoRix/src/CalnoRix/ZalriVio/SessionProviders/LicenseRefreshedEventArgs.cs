/*
 * Reports the outcome of a license refresh and the resulting limits, all as settable values.
 */
using System;
using WCF = ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.SessionProviders
{
    public class LicenseRefreshedEventArgs : EventArgs
    {
        public bool succeed { get; set; }
        public string errDescription { get; set; }
        public int MaxTSSessions { get; set; }
        public int MaxGPServers { get; set; }
        public int MaxWokStations { get; set; }
    }
}
