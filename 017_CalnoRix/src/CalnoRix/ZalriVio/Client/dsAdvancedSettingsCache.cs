/*
 * Caches the agent's advanced settings, loading them from the private configuration service when
 * the cache is created and letting callers replace or reset them.
 */
using CalnoRix.API;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.General;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class dsAdvancedSettingsCache
    {

        public dsAdvancedSettingsCache()
        {
            try
            {
                IPrivateConfiguration privConfig = ServiceDirector.GetService<IPrivateConfiguration>();
                AdvancedSettings = privConfig.PrivateConfig.AgentAdvancedSettings;
            }
            catch (Exception ex)
            {
                // If the service lookup or the read fails, the exception text goes to debug output
                // and AdvancedSettings stays null.
                apiHelperFunctions.OutputDebugString(sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public AgentAdvancedSettings AdvancedSettings { get; private set; }

        public void Set(AgentAdvancedSettings advancedSettings)
        {
            this.AdvancedSettings = advancedSettings;
        }

        public void Remove()
        {
            // Removal resets to AgentAdvancedSettings.Default rather than to null.
            this.AdvancedSettings = AgentAdvancedSettings.Default;
        }
    }
}
