/*
 * Builds audit-detail configurations for two configuration models: drilldown rule sets and virtual
 * expert settings. DrilldownAuditConfiguration gets its translators from an injected resolver on
 * first use and caches them, then uses them to turn each rule into a nested dictionary of display
 * values. Its builder drops the default audited properties, keeps Table and ConfigurationType, and
 * attaches Append, which reports the rule collections before and after as one "Rules" entry.
 * VirtualExpertAuditConfiguration holds no state and maps each settings property to a display
 * label.
 */
using System.Collections.Generic;

using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;

using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client;
using System.Linq;
using DefaultRunAction = ZalriVio.Common.Enums.DefaultRunAction;


namespace FolderTreeSync
{

  internal class DrilldownAuditConfiguration
  {
    /// <summary>
    /// Used only by the lazy getters below, each of which asks it for one translator type and casts
    /// the result.
    /// </summary>
    private readonly ITranslatorResolver _translatorResolver;
    private IFilterNodeDescriptorTranslator _filterNodeDescriptorTranslator;
    private ISBATranslator _sbaTranslator;
    private EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes> _noYesTranslator;
    private YesNoTranslator _yesNoTranslator;
    private TranslateSource _translateSource;
    private IDrilldownRuleIndexTranslator _drilldownRuleIndexTranslator;

    internal DrilldownAuditConfiguration(ITranslatorResolver translatorResolver)
    {
      _translatorResolver = translatorResolver;
    }

    internal IFilterNodeDescriptorTranslator FilterNodeDescriptorTranslator
    {
      // Resolves on the first get and caches the result, so later gets reuse it; the setter
      // replaces the cached value, and setting null makes the next get resolve again.
      get => _filterNodeDescriptorTranslator ?? (_filterNodeDescriptorTranslator = (IFilterNodeDescriptorTranslator)_translatorResolver.Resolve(typeof(IFilterNodeDescriptorTranslator)));
      set => _filterNodeDescriptorTranslator = value;
    }

    internal ISBATranslator SbaTranslator
    {
      get => _sbaTranslator ?? (_sbaTranslator = (ISBATranslator)_translatorResolver.Resolve(typeof(ISBATranslator)));
      set => _sbaTranslator = value;
    }

    internal EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes> NoYesTranslator
    {
      get => _noYesTranslator ?? (_noYesTranslator = (EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes>)_translatorResolver.Resolve(typeof(EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes>)));
      set => _noYesTranslator = value;
    }

    internal YesNoTranslator YesNoTranslator
    {
      get => _yesNoTranslator ?? (_yesNoTranslator = (YesNoTranslator)_translatorResolver.Resolve(typeof(YesNoTranslator)));
      set => _yesNoTranslator = value;
    }

    internal TranslateSource TranslateSource
    {
      get => _translateSource ?? (_translateSource = (TranslateSource)_translatorResolver.Resolve(typeof(TranslateSource)));
      set => _translateSource = value;
    }

    internal IDrilldownRuleIndexTranslator DrilldownRuleIndexTranslator
    {
      get => _drilldownRuleIndexTranslator ?? (_drilldownRuleIndexTranslator = (IDrilldownRuleIndexTranslator)_translatorResolver.Resolve(typeof(IDrilldownRuleIndexTranslator)));
      set => _drilldownRuleIndexTranslator = value;
    }


    /// <summary>
    /// The entity name comes from the key: "contextual-navigation-rules" gives "Contextual
    /// Navigation Rules", "script-action-rules" gives "Script Action Rules", and any other key
    /// gives "Action Rule". Default properties are cleared first, so only the two custom properties
    /// and the appender apply.
    /// </summary>
    public AuditDetailsBuilderConfig<DrilldownConfigurationRuleModel> BuildDrilldownAuditConfig()
    => new AuditDetailsBuilderConfig<DrilldownConfigurationRuleModel>()
    .WithEntityName(e => e == "contextual-navigation-rules" ? "Contextual Navigation Rules"
    : e == "script-action-rules" ? "Script Action Rules" : "Action Rule")
    .ClearDefaultAuditProperties()
    .WithCustomAuditProperty((p) => p.TableDisplayName, "Table")
    .WithCustomAuditProperty((p) => p.ConfigurationType, "ConfigurationType")
    .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<DrilldownConfigurationRuleModel>(Append));


    /// <summary>
    /// When oldV or its Rules is null, "Before" holds a plain placeholder object, but "After" holds
    /// null when newV or its Rules is null. Select is lazy, so DescribeRule and the translator
    /// lookups run only when the sequences are enumerated.
    /// </summary>
    private IDictionary<string, object> Append(DrilldownConfigurationRuleModel newV, DrilldownConfigurationRuleModel oldV, out bool skipSimpleProperties)

    {
      Dictionary<string, object> changes = new Dictionary<string, object>();
      // The out parameter must be assigned before any use, and this value is replaced before the
      // method returns.
      skipSimpleProperties = false;
      var source = new Dictionary<string, object>
      {
        { "Before", oldV?.Rules?.Values.Select(DescribeRule)
          ?? new object() },
        { "After", newV?.Rules?.Values.Select(DescribeRule) }
      };

      changes.Add("Rules", source);
      // Every call reports true to the caller once the Rules entry is in place.
      skipSimpleProperties = true;

      return changes;
    }

    /// <summary>
    /// Each rule becomes a dictionary under the key "Rule", with From and To as nested
    /// dictionaries. The second DrillDownRuleID entry uses the indexer, so it overwrites the same
    /// key instead of throwing. Each translator is cast to AuditValTranslator or IAuditValTRanlator
    /// to reach GetVal, and getting it triggers the lazy resolve.
    /// </summary>
    private object DescribeRule(DrilldownRuleConfigModel cfg)
    => new Dictionary<string, object>
    {
      ["Rule"] = new Dictionary<string, object>
      {
        ["DrillDownRuleID"] = cfg.DrillDownRuleID,
        ["Rule Source"] = TranslateSource.GetVal(cfg.IsCommon),
        ["Enabled"] = ((AuditValTranslator)NoYesTranslator).GetVal(cfg.Enabled),
        ["Order"] = ((IAuditValTRanlator)DrilldownRuleIndexTranslator).GetVal(cfg.Priority),
        ["Ignore by Virtual Expert"] = ((AuditValTranslator)YesNoTranslator).GetVal(cfg.IsIgnoreVirtualExpert),
        ["DrillDownRuleID"] = cfg.DrillDownRuleID,
        ["VirtualExpertRuleSource"] = new Dictionary<string, object>
        {
          ["ColumnOrPreset"] = cfg.From.ColumnOrPreset,
          ["View"] = cfg.From.TableNameDisplay
        },
        ["VirtualExpertRuleTarget"] = new Dictionary<string, object>
        {
          ["Sort type"] = cfg.To.SortedType,
          ["Sort By"] = cfg.To.SortByColumnHeader,
          ["Filter"] = ((IAuditValTRanlator)FilterNodeDescriptorTranslator).GetVal(cfg.To.Filter),
          ["Script Action"] = ((IAuditValTRanlator)SbaTranslator).GetVal(cfg.To.SbaId)
        }
      }
    };
  }

  /// <summary>
  /// Needs no resolver, because the one translated property names its translator as a type
  /// argument.
  /// </summary>
  internal class VirtualExpertAuditConfiguration
  {
    /// <summary>
    /// Clearing the defaults first means only the listed properties are audited, each under its
    /// label. DefaultBehaviorRunAction is registered with the translator interface and the
    /// DefaultRunAction enum as type arguments, unlike the plain flags above.
    /// </summary>
    public AuditDetailsBuilderConfig<VirtualExpertConfigurationModel> BuildVirtualExpertAuditConfig()
    => new AuditDetailsBuilderConfig<VirtualExpertConfigurationModel>()
    .WithEntityName("Virtual Expert Settings")
    .ClearDefaultAuditProperties()
    .WithCustomAuditProperty((p) => p.EnableVirtualExpert, "Enable Virtual Expert")
    .WithCustomAuditProperty((p) => p.EnableContextualNavigation, "Enable contextual navigation")
    .WithCustomAuditProperty((p) => p.EnableRecommendationsToRunActions, "Enable recommendations to run actions")
    .WithCustomAuditProperty((p) => p.EnableRecommendationsForContextualNavigation, "Enable recommendations for contextual navigation")
    .WithCustomAuditProperty((p) => p.DisplayProblemDescription, "Display problem description")
    .WithCustomAuditProperty((p) => p.EnableTagBasedRecommendations, "Enable tag based recommendations")
    .WithCustomAuditProperty((p) => p.EnablePostNavigationHighlights, "Enable Post Navigation Highlights")
    .WithCustomAuditProperty((p) => p.DontDisplayHighlightsForUnstressedMetrics, "Dont display highlights for unstressed metrics")
    .WithCustomAuditProperty<IDefaultBehaviorRunActionIntToTypeTranslator, DefaultRunAction>((p) => p.DefaultBehaviorRunAction, "Default behavior for double-clicking a cell that has a recommendation to run an action");
  }
}
