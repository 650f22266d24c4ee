/*
 * Maps resource ids to SMTP server collections, seeded with the private configuration's collection
 * under the empty-GUID key. Set adds a server under a resource, creating that resource's
 * collection if needed. Remove drops a server, then drops a resource left empty, and refills an
 * empty map with default settings.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.API;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    public class dsSMTPSettingsCache
    {
        public dsSMTPSettingsCache()
        {
            try
            {
                IPrivateConfiguration privConfig = ServiceDirector.GetService<IPrivateConfiguration>();
                SMTPSettings = new Dictionary<string, LocalSMTPServerSettingsCollection>();
                // Guid.Empty.ToString() gives "00000000-0000-0000-0000-000000000000", the key used
                // for the configuration-wide collection both here and in Remove.
                SMTPSettings.Add(Guid.Empty.ToString(), privConfig.PrivateConfig.SMTPServerSettingsCollection);
            }
            catch (Exception ex)
            {
                apiHelperFunctions.OutputDebugString(sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public Dictionary<string, LocalSMTPServerSettingsCollection> SMTPSettings { get; private set; }

        public void Set(string resourceId, LocalSMTPServerSettings localSMTPSettings)
        {
            if (SMTPSettings.ContainsKey(resourceId))
            {
                SMTPSettings[resourceId].AddLocalSMTPServerSettings(localSMTPSettings);
            }
            else
            {
                var localSMTPSettingsCollection = new LocalSMTPServerSettingsCollection();
                localSMTPSettingsCollection.AddLocalSMTPServerSettings(localSMTPSettings);
                SMTPSettings.Add(resourceId, localSMTPSettingsCollection);
            }
        }

        public void Remove(string resourceId, string serverName)
        {
            if (!SMTPSettings.ContainsKey(resourceId))
            {
                return;
            }

            bool res = SMTPSettings[resourceId].TryGetLocalSMTPServerSettings(serverName, out LocalSMTPServerSettings smtpServerSettings);
            // The server is removed only when the lookup found it; an unknown server name leaves
            // the collection as it was.
            if (smtpServerSettings != null)
            {
                var removed = SMTPSettings[resourceId].SMTPServerSettingsCollection.Remove(serverName);
            }

            // Example: with only "A" holding server "mail", Remove("A", "mail") empties A's
            // collection, so A is removed; the map is then empty and gets the empty-GUID entry
            // back, holding LocalSMTPServerSettings.Default with port 25.
            if (SMTPSettings[resourceId].SMTPServerSettingsCollection.Count == 0)
            {
                var del = SMTPSettings.Remove(resourceId);
            }
            if (SMTPSettings.Count == 0)
            {
                var localSMTPSettingsCollection = new LocalSMTPServerSettingsCollection();
                localSMTPSettingsCollection.AddLocalSMTPServerSettings(LocalSMTPServerSettings.Default);
                SMTPSettings.Add(Guid.Empty.ToString(), localSMTPSettingsCollection);
            }
        }
    }
}
