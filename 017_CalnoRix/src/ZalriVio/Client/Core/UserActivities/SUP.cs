/*
 * Builds the audit configuration for Virtual Expert settings, recorded under readable labels after
 * the default audited properties are cleared. Eight on/off switches are registered with only a
 * selector and a label. The default double-click run-action behaviour also names a translator
 * interface and the DefaultRunAction type as type arguments.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.Core.Auditing;

namespace ZalriVio.Client.Core.UserActivities
{
    internal class SUP
    {
        public AuditDetailsBuilderConfig<VirtualExpertConfigurationModel> VirtualExpertConfigurationBuilderConfig()
        {
            // The entity name is set before defaults are cleared here, the reverse of the template
            // config, and each custom property is still added after the clear.
            var builderCfg = new AuditDetailsBuilderConfig<VirtualExpertConfigurationModel>()
                .WithEntityName("Virtual Expert Settings")
                .ClearDefaultAuditProperties()
                .WithCustomAuditProperty(p => p.EnableVirtualExpert, "Enable Virtual Expert")
                .WithCustomAuditProperty(p => p.EnableContextualNavigation, "Enable contextual navigation")
                .WithCustomAuditProperty(p => p.EnableRecommendationsToRunActions, "Enable recommendations to run actions")
                .WithCustomAuditProperty(p => p.EnableRecommendationsForContextualNavigation, "Enable recommendations for contextual navigation")
                .WithCustomAuditProperty(p => p.DisplayProblemDescription, "Display problem description")
                .WithCustomAuditProperty(p => p.EnableTagBasedRecommendations, "Enable tag based recommendations")
                .WithCustomAuditProperty(p => p.EnablePostNavigationHighlights, "Enable Post Navigation Highlights")
                .WithCustomAuditProperty(p => p.DontDisplayHighlightsForUnstressedMetrics, "Dont display highlights for unstressed metrics")
                .WithCustomAuditProperty<IDefaultBehaviorRunActionIntToTypeTranslator, DefaultRunAction>(p => p.DefaultBehaviorRunAction, "Default behavior for double-clicking a cell that has a recommendation to run an action");
            // Every call returns a fresh config instance.
            return builderCfg;
        }
    }
}
