/*
 * Carries the default SSH credentials, the default port and a list of hosts, and turns them into a
 * GpuConfigurationSettings through ToGpuSettings.
 */
using System.Collections.Generic;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Folders.Gpu
{
    public class GpuSettingsResult
    {
        #region Private Fields
        private string _DefaultCredentials;
        private int _DefaultSshPort;
        private List<GpuHostSettings> _Hosts = new List<GpuHostSettings>();

        #endregion

        #region Properties

        public string DefaultCredentials
        {
            get { return _DefaultCredentials; }
            set { _DefaultCredentials = value; }
        }

        public int DefaultSshPort
        {
            get { return _DefaultSshPort; }
            set { _DefaultSshPort = value; }
        }
        public List<GpuHostSettings> Hosts
        {
            get { return _Hosts; }
            set { _Hosts = value; }
        }
        #endregion

        /// <summary>
        /// Always returns settings with collection enabled. Each host is cloned into a new keyed
        /// collection, so later edits to the returned settings do not touch this result's host
        /// objects. A null Hosts list or a null entry in it throws during the copy.
        /// </summary>
        public GpuConfigurationSettings ToGpuSettings()
        {
            var hosts = new KeyedConfigurationCollection<GpuHostSettings>();
            foreach (var host in Hosts)
            {
                hosts.Add((GpuHostSettings)host.Clone());
            }
            return new GpuConfigurationSettings
            {
                EnableGpuDataCollection = true, // GPU collection is always enabled
                DefaultGpuSSHCredentials = DefaultCredentials,
                DefaultGpuSSHPort = DefaultSshPort,
                GpuDataCollectionHosts = hosts
            };
        }
    }
}
