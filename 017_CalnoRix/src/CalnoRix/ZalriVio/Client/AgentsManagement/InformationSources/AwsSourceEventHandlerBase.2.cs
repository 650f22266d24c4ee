/*
 * Forwards an AWS settings change for a channel to OnSettingsChangedRequest and awaits it.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.AWS.Entities.Settings;
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public abstract partial class AwsSourceEventHandlerBase : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        async Task OnSettingsChangedAsync(AwsSettings settings, Guid channel)
        {
            await OnSettingsChangedRequest (settings, channel);
        }
    }
}
