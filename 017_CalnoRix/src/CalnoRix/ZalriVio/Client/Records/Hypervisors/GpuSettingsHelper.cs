/*
 * Builds GPU data-collection information from a hypervisor's GPU configuration by resolving
 * credential keys through the key chain factory. GetGpuCredentials gathers the connection
 * credential and each host's SSH credential as key chain items and projects them to user name,
 * clear-text password and friendly name. CreateGpuSettings copies the enable flag and turns each
 * configured host into a GpuHostModel carrying its credential's friendly name. Exceptions raised
 * while reading host entries are caught, leaving partial or empty results.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Hypervisors.GPU;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class GpuSettingsHelper
    {
        public GpuSettingsHelper()
        {
        }

        public static IEnumerable<(string userName, string password, string friendlyName)> GetGpuCredentials(GpuConfigurationSettings hypervisorConfigurationGpuSettings, string connectionCredentials)
        {
            // Without settings or a host dictionary an empty sequence is returned, even if a
            // connection credential key was supplied.
            if (hypervisorConfigurationGpuSettings == null || hypervisorConfigurationGpuSettings.GpuDataCollectionHosts == null)
                return Array.Empty<(string, string, string)>();

            // A set, so a key chain item referenced by the connection and by several hosts is
            // yielded once, as judged by KeyChainItem equality.
            var uniqueCredentials = new HashSet<KeyChainItem>();

            if (!string.IsNullOrEmpty(connectionCredentials))
            {
                var connKeyChain = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(connectionCredentials);
                if (connKeyChain != null)
                    uniqueCredentials.Add(connKeyChain);
            }

            var gpuHostSettingsList = hypervisorConfigurationGpuSettings.GpuDataCollectionHosts;
            if (gpuHostSettingsList != null)
            {
                try
                {
                    // Values are copied to a list before iterating; an exception anywhere in the
                    // loop ends it, keeping the items already added.
                    foreach (var gpuHostSettings in gpuHostSettingsList.Values.ToList())
                    {
                        if (gpuHostSettings != null)
                        {
                            if (!string.IsNullOrEmpty(gpuHostSettings.SshCredentials))
                            {
                                var hostKeyChain = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(gpuHostSettings.SshCredentials);
                                if (hostKeyChain != null)
                                    uniqueCredentials.Add(hostKeyChain);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Select is deferred, so clear-text passwords are read only when the caller enumerates
            // the result.
            return uniqueCredentials.Select(c => (c.UserName, c.getClearTextPassword(), c.FriendlyName));
        }

        public static GpuAgentSettings CreateGpuSettings(GpuConfigurationSettings hypervisorConfigurationGpuSettings)
        {
            // A null configuration yields null rather than disabled settings.
            if (hypervisorConfigurationGpuSettings == null)
                return null;

            // Starting with an empty list keeps GpuDataCollectionHosts non-null when the
            // configuration has no hosts.
            var gpuSettings = new GpuAgentSettings
            {
                EnableGpuDataCollection = hypervisorConfigurationGpuSettings.EnableGpuDataCollection,
                GpuDataCollectionHosts = new List<GpuHostModel>()
            };

            var gpuHostSettingsList = hypervisorConfigurationGpuSettings.GpuDataCollectionHosts;
            if (gpuHostSettingsList != null)
            {
                try
                {
                    var list = gpuHostSettingsList.Values.ToList();

                    gpuSettings.GpuDataCollectionHosts = list
                        .Where(gh => gh != null)
                        .Select(gh => 
                        { 
                            string friendlyName = string.Empty;
                            try
                            {
                                // A missing factory instance, a missing item or a lookup exception
                                // all give an empty friendly name instead of dropping the host.
                                friendlyName = KeyChainFactory.Instance?.FindKeyChainItemInShareAndPrimaryByKey(gh.SshCredentials)?.FriendlyName ?? string.Empty;
                            }
                            catch
                            { }
                            return new GpuHostModel 
                            { 
                                HostName = gh.HostName, 
                                IP = gh.IP, 
                                Enable = gh.Enable, 
                                SshCredentials = gh.SshCredentials,
                                SshPort = gh.SshPort,
                                CredentialsFriendlyName = friendlyName
                            };
                        })
                        .ToList();
                }
                catch (Exception )
                {
                    // ToList finishes before the assignment, so a failure mid-projection discards
                    // every host rather than keeping a partial list.
                    gpuSettings.GpuDataCollectionHosts = new List<GpuHostModel>();
                }
            }

            return gpuSettings;
        }
    }
}
