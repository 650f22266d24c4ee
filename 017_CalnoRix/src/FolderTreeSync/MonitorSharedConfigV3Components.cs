/*
 * Three components that move configuration models between the core configuration service and the
 * legacy MonitorSharedConfig section of a PublicConfiguration. Each subclasses a single-object or
 * multiple-objects base component, supplies a model descriptor, revision and version, and
 * overrides paired conversions: one writes models into the legacy section, another reads them
 * back, and two more name the legacy category and return the legacy object that is touched. Every
 * conversion reaches MonitorSharedConfig through a selector delegate that is created on first use
 * and kept in a static field of a nested cache class. The advanced settings component also fills
 * in a missing sequence value during validation and raises an event when the independent-site-mode
 * flag changes after a service update.
 */
#nullable disable
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Models;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Models = CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration.Communicaton.Models;

namespace FolderTreeSync
{
  /// <summary>
  /// Single-object component for the advanced settings model, with an event that reports changes to
  /// the independent-site-mode flag.
  /// </summary>
  internal class AdvancedSettingsComponent : SingleObjectComponent<AdvancedSettingsModel>, IAdvancedSettingsComponent, ISingleObjectComponent<AdvancedSettingsModel>
  {
    /// <summary>
    /// Backing delegate for IsIndependentSiteModeChanged. It is only replaced through the
    /// compare-and-swap loops in the event accessors and is read into a local before it is invoked.
    /// </summary>
    private EventHandler<IsIndependentSiteModeChangedEventArgs> isIndependentSiteModeChanged;
    /// <summary>
    /// One descriptor per component instance, returned unchanged by ModelDescriptor; the other two
    /// components follow the same pattern with their own model names.
    /// </summary>
    private readonly ModelDescriptor modelDescriptor = new ModelDescriptor()
    {
      ModelName = "monitor-config-advanced-settings",
      Priority = IndexSequence.MinIndex
    };

    public AdvancedSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
      : base(publicConfiguration, configurationAdapter, writeCoreConfigurationClient, jsonSerializer)
    {
    }

    /// <summary>
    /// All three components in this file report 3 as their minimum supported revision.
    /// </summary>
    public override long MinSupportedRevision => 3;

    public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

    public override int ConfigurationVersion => AdvancedSettingsModel.ConfigurationVersion;

    public event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged
    {
      // Lock-free subscribe. The loop builds a combined delegate from a snapshot, and
      // CompareExchange stores it only if the field still holds that snapshot. If another thread
      // changed the field in between, the returned value differs from the comparand, so the loop
      // retries from the newer value and no handler is lost.
      add
      {
        EventHandler<IsIndependentSiteModeChangedEventArgs> independentSiteModeChanged = this.isIndependentSiteModeChanged;
        EventHandler<IsIndependentSiteModeChangedEventArgs> comparand;
        do
        {
          comparand = independentSiteModeChanged;
          EventHandler<IsIndependentSiteModeChangedEventArgs> incidentDetailsModeChanged = (EventHandler<IsIndependentSiteModeChangedEventArgs>) Delegate.Combine(comparand, (Delegate) value);
          independentSiteModeChanged = System.Threading.Interlocked.CompareExchange<EventHandler<IsIndependentSiteModeChangedEventArgs>>(ref this.isIndependentSiteModeChanged, incidentDetailsModeChanged, comparand);
        }
        while (independentSiteModeChanged != comparand);
      }
      // Lock-free unsubscribe that mirrors add. Delegate.Remove returns the list unchanged when
      // the handler is not in it, and it returns null when the last handler is removed, which
      // leaves the field null again.
      remove
      {
        EventHandler<IsIndependentSiteModeChangedEventArgs> independentSiteModeChanged = this.isIndependentSiteModeChanged;
        EventHandler<IsIndependentSiteModeChangedEventArgs> comparand;
        do
        {
          comparand = independentSiteModeChanged;
          EventHandler<IsIndependentSiteModeChangedEventArgs> incidentDetailsModeChanged = (EventHandler<IsIndependentSiteModeChangedEventArgs>) Delegate.Remove(comparand, (Delegate) value);
          independentSiteModeChanged = System.Threading.Interlocked.CompareExchange<EventHandler<IsIndependentSiteModeChangedEventArgs>>(ref this.isIndependentSiteModeChanged, incidentDetailsModeChanged, comparand);
        }
        while (independentSiteModeChanged != comparand);
      }
    }

    /// <summary>
    /// The default model comes from the helper and is used when no stored object exists.
    /// </summary>
    protected override AdvancedSettingsModel GetDefaultCoreObject() => AdvancedSettingsModelHelper.Default;

    /// <summary>
    /// Normalises a model whose IsIndependentSiteModeSqn has no value by giving it 0, and submits
    /// the result only when something changed.
    /// </summary>
    public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
    {
      AdvancedSettingsModel advancedSettingsModel = this.Object;
      if (!advancedSettingsModel.IsIndependentSiteModeSqn.HasValue)
        advancedSettingsModel = advancedSettingsModel.WithIsIndependentSiteModeSqn(0L);
      // A reference comparison: the submit happens only when the branch above produced an object
      // other than the current one. A model that already had a sequence value is therefore never
      // resubmitted.
      if ((object) advancedSettingsModel != (object) this.Object)
        await this.SubmitChanges(advancedSettingsModel, this.OperationDescriptorForValidateConfiguration);
    }

    /// <summary>
    /// Takes a snapshot of the model before and after the base class applies the update, so that it
    /// can detect a change to IsIndependentSiteMode.
    /// </summary>
    protected override void ProcessUpdateFromConfigService(
      IEnumerable<ModelWrapper<AdvancedSettingsModel>> updatedObjects)
    {
      AdvancedSettingsModel advancedSettingsModel1 = this.Object;
      base.ProcessUpdateFromConfigService(updatedObjects);
      AdvancedSettingsModel advancedSettingsModel2 = this.Object;
      // For example, false before and true after passes this check, and the event then carries
      // true. Equal values return early, so updates that only change other settings raise no
      // event.
      if (advancedSettingsModel1.IsIndependentSiteMode == advancedSettingsModel2.IsIndependentSiteMode)
        return;
      // Copies the field into a local so that a concurrent unsubscribe between the null check and
      // the call cannot leave a null delegate to invoke.
      EventHandler<IsIndependentSiteModeChangedEventArgs> independentSiteModeChanged = this.isIndependentSiteModeChanged;
      if (independentSiteModeChanged == null)
        return;
      independentSiteModeChanged((object) this, new IsIndependentSiteModeChangedEventArgs(advancedSettingsModel2.IsIndependentSiteMode));
    }

    /// <summary>
    /// Creates the selector that reads PublicConfiguration.MonitorSharedConfig on first access,
    /// then reuses it from the static cache field.
    /// </summary>
    private Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigSelector
    {
      get
      {
        return AdvancedSettingsComponent.AdvancedSettingsDelegateCache.SelectMonitorSharedConfigCache ?? (AdvancedSettingsComponent.AdvancedSettingsDelegateCache.SelectMonitorSharedConfigCache = new Func<PublicConfiguration, MonitorSharedConfig>(AdvancedSettingsComponent.AdvancedSettingsDelegateCache.Instance.SelectMonitorSharedConfig));
      }
    }

    /// <summary>
    /// Writes the model into the legacy AdvancedSettings collection of the current public
    /// configuration.
    /// </summary>
    protected override void FillLegacyConfigurationFromCoreObject(AdvancedSettingsModel model)
    {
      MonitorSharedConfig monitorSharedConfig = this.MonitorSharedConfigSelector(this.PublicConfiguration);
      // A null or empty collection is replaced by a new one. Its only entry is keyed by the
      // model's ResourceId and holds an empty element, so the fill below always has a target.
      if (monitorSharedConfig.AdvancedSettings == null || !monitorSharedConfig.AdvancedSettings.Any<KeyValuePair<string, AdvancedSettingsConfigElement>>())
      {
        MonitorSharedConfig monitorSharedConfig1 = monitorSharedConfig;
        AdvancedSettingsConfig advancedSettingsConfig = new AdvancedSettingsConfig();
        advancedSettingsConfig.Add(new KeyValuePair<string, AdvancedSettingsConfigElement>(model.ResourceId, new AdvancedSettingsConfigElement()));
        monitorSharedConfig1.AdvancedSettings = advancedSettingsConfig;
      }
      // Only the first entry is filled. When the collection already has entries, their keys stay
      // as they are and any later entries are left untouched.
      monitorSharedConfig.AdvancedSettings.FirstOrDefault<KeyValuePair<string, AdvancedSettingsConfigElement>>().Value.FillFromModel(model);
    }

    protected override AdvancedSettingsModel GetCoreObjectFromLegacyConfiguration(
      Models.PublicConfiguration publicConfig)
    {
      // Reads back only the first entry, the same one the write path fills. An empty collection
      // yields the helper default instead of a converted element.
      return this.MonitorSharedConfigSelector(publicConfig).AdvancedSettings.Any<KeyValuePair<string, AdvancedSettingsConfigElement>>() ? this.MonitorSharedConfigSelector(publicConfig).AdvancedSettings.First<KeyValuePair<string, AdvancedSettingsConfigElement>>().Value.ToModel() : AdvancedSettingsModelHelper.Default;
    }

    /// <summary>
    /// The legacy category this component is associated with.
    /// </summary>
    protected override IEnumerable<string> GetLegacyConfigurationCategories()
    {
      return (IEnumerable<string>) new List<string>()
      {
        "AdvancedSettings"
      };
    }

    /// <summary>
    /// Returns the whole MonitorSharedConfig section as the legacy object, not just the advanced
    /// settings part.
    /// </summary>
    protected override object GetLegacyConfigurationObject(Models.PublicConfiguration publicConfig)
    {
      return (object) this.MonitorSharedConfigSelector(publicConfig);
    }

    /// <summary>
    /// Holds the static delegate caches and a singleton instance whose methods are the delegate
    /// targets. It has no per-component state.
    /// </summary>
    [Serializable]
    private sealed class AdvancedSettingsDelegateCache
    {
      public static Func<PublicConfiguration, MonitorSharedConfig> SelectMonitorSharedConfigCache;
      public static readonly AdvancedSettingsComponent.AdvancedSettingsDelegateCache Instance = new AdvancedSettingsComponent.AdvancedSettingsDelegateCache();

      public AdvancedSettingsDelegateCache()
      {
      }

      internal MonitorSharedConfig SelectMonitorSharedConfig(
        PublicConfiguration publicConfiguration)
      {
        return publicConfiguration.MonitorSharedConfig;
      }
    }
  }

  /// <summary>
  /// Multiple-objects component that keeps export schedule models in step with the legacy
  /// ExportScheduleConfig collection.
  /// </summary>
  internal class ExportScheduleComponent : MultipleObjectsComponent<ExportScheduleModel>, IExportScheduleConfigComponent, IMultipleObjectsComponent<ExportScheduleModel>
  {
    private readonly ModelDescriptor modelDescriptor = new ModelDescriptor()
    {
      ModelName = "monitor-config-export-schedule-config",
      Priority = IndexSequence.MinIndex
    };

    public ExportScheduleComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
      : base(publicConfiguration, configurationAdapter, writeCoreConfigurationClient, jsonSerializer)
    {
    }

    public override long MinSupportedRevision => 3;

    public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

    public override int ConfigurationVersion => ExportScheduleModel.ConfigurationVersion;

    private Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigSelector
    {
      get
      {
        return ExportScheduleComponent.ExportScheduleDelegateCache.SelectMonitorSharedConfigCache ?? (ExportScheduleComponent.ExportScheduleDelegateCache.SelectMonitorSharedConfigCache = new Func<PublicConfiguration, MonitorSharedConfig>(ExportScheduleComponent.ExportScheduleDelegateCache.Instance.SelectMonitorSharedConfig));
      }
    }

    /// <summary>
    /// Applies a changeset to the legacy collection by key and writes the merged collection back to
    /// MonitorSharedConfig.
    /// </summary>
    protected override void FillLegacyConfigurationFromCoreObjects(
      Changeset<ExportScheduleModel> changeset)
    {
      MonitorSharedConfig monitorSharedConfig = this.MonitorSharedConfigSelector(this.PublicConfiguration);
      ExportScheduleConfig existingCollection = monitorSharedConfig.ExportScheduleConfig;
      Changeset<ExportScheduleModel> changeset1 = changeset;
      // The per-element fill action, cached like the selector, copies each changed model into its
      // config element.
      Action<ExportScheduleConfigElement, string, ExportScheduleModel> action = ExportScheduleComponent.ExportScheduleDelegateCache.FillScheduleCache ?? (ExportScheduleComponent.ExportScheduleDelegateCache.FillScheduleCache = new Action<ExportScheduleConfigElement, string, ExportScheduleModel>(ExportScheduleComponent.ExportScheduleDelegateCache.Instance.FillSchedule));
      // Passes null for the key selector argument. The merged result replaces the section's
      // ExportScheduleConfig.
      monitorSharedConfig.ExportScheduleConfig = ChangesetMerger.ApplyChangesetByKey<ExportScheduleConfig, ExportScheduleConfigElement, ExportScheduleModel>(existingCollection, changeset1, action, (Func<ExportScheduleModel, string>) null);
    }

    protected override IEnumerable<ExportScheduleModel> GetModelsFromLegacyConfiguration(
      PublicConfiguration publicConfig)
    {
      // Converts every stored element to a model, in the order the collection's Values enumerate.
      // The conversion delegate is cached on first use.
      return this.MonitorSharedConfigSelector(publicConfig).ExportScheduleConfig.Values.Select<ExportScheduleConfigElement, ExportScheduleModel>(ExportScheduleComponent.ExportScheduleDelegateCache.ToScheduleModelCache ?? (ExportScheduleComponent.ExportScheduleDelegateCache.ToScheduleModelCache = new Func<ExportScheduleConfigElement, ExportScheduleModel>(ExportScheduleComponent.ExportScheduleDelegateCache.Instance.ToScheduleModel)));
    }

    protected override IEnumerable<string> GetLegacyConfigurationCategories()
    {
      return (IEnumerable<string>) new List<string>()
      {
        "ExportScheduleSettings"
      };
    }

    /// <summary>
    /// A single-item list holding the whole MonitorSharedConfig section.
    /// </summary>
    protected override IEnumerable<object> GetLegacyConfigurationObjects(
      PublicConfiguration publicConfig)
    {
      return (IEnumerable<object>) new List<object>()
      {
        (object) this.MonitorSharedConfigSelector(publicConfig)
      };
    }

    /// <summary>
    /// Static caches for the selector, fill and conversion delegates, plus the singleton that
    /// supplies their target methods.
    /// </summary>
    [Serializable]
    private sealed class ExportScheduleDelegateCache
    {
      public static Func<PublicConfiguration, MonitorSharedConfig> SelectMonitorSharedConfigCache;
      public static Action<ExportScheduleConfigElement, string, ExportScheduleModel> FillScheduleCache;
      public static Func<ExportScheduleConfigElement, ExportScheduleModel> ToScheduleModelCache;
      public static readonly ExportScheduleComponent.ExportScheduleDelegateCache Instance = new ExportScheduleComponent.ExportScheduleDelegateCache();

      public ExportScheduleDelegateCache()
      {
      }

      internal MonitorSharedConfig SelectMonitorSharedConfig(
        PublicConfiguration publicConfiguration)
      {
        return publicConfiguration.MonitorSharedConfig;
      }

      /// <summary>
      /// The key is ignored; only the model's values are copied into the element.
      /// </summary>
      internal void FillSchedule(
        ExportScheduleConfigElement element,
        string key,
        ExportScheduleModel model)
      {
        element.FillFromModel(model);
      }

      internal ExportScheduleModel ToScheduleModel(
        ExportScheduleConfigElement element)
      {
        return element.ToModel();
      }
    }
  }

  /// <summary>
  /// Single-object component for the export schedule credentials, stored as one
  /// ExportScheduleCredsConfig element.
  /// </summary>
  internal class ExportScheduleCredentialsComponent : SingleObjectComponent<ExportScheduleCredentialsModel>, IExportScheduleCredentialsComponent, ISingleObjectComponent<ExportScheduleCredentialsModel>
  {
    private readonly ModelDescriptor modelDescriptor = new ModelDescriptor()
    {
      ModelName = "monitor-config-export-schedule-credentials",
      Priority = IndexSequence.MinIndex
    };

    public ExportScheduleCredentialsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
      : base(publicConfiguration, configurationAdapter, writeCoreConfigurationClient, jsonSerializer)
    {
    }

    public override long MinSupportedRevision => 3;

    public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

    public override int ConfigurationVersion => ExportScheduleCredentialsModel.ConfigurationVersion;

    /// <summary>
    /// Returns null as the default, so there is no default credentials object.
    /// </summary>
    protected override ExportScheduleCredentialsModel GetDefaultCoreObject() => (ExportScheduleCredentialsModel) null;

    private Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigSelector
    {
      get
      {
        return ExportScheduleCredentialsComponent.CredentialsDelegateCache.SelectMonitorSharedConfigCache ?? (ExportScheduleCredentialsComponent.CredentialsDelegateCache.SelectMonitorSharedConfigCache = new Func<PublicConfiguration, MonitorSharedConfig>(ExportScheduleCredentialsComponent.CredentialsDelegateCache.Instance.SelectMonitorSharedConfig));
      }
    }

    /// <summary>
    /// Creates the credentials element when the section has none, then fills it from the model.
    /// </summary>
    protected override void FillLegacyConfigurationFromCoreObject(
      ExportScheduleCredentialsModel model)
    {
      MonitorSharedConfig monitorSharedConfig = this.MonitorSharedConfigSelector(this.PublicConfiguration);
      if (monitorSharedConfig.ExportScheduleCredsConfig == null)
        monitorSharedConfig.ExportScheduleCredsConfig = new ExportScheduleCredsConfigElement();
      monitorSharedConfig.ExportScheduleCredsConfig.FillFromModel(model);
    }

    protected override ExportScheduleCredentialsModel GetCoreObjectFromLegacyConfiguration(
      Models.PublicConfiguration publicConfig)
    {
      // Converts the stored credentials element into the core model.
      return this.MonitorSharedConfigSelector(publicConfig).ExportScheduleCredsConfig.ToModel();
    }

    protected override IEnumerable<string> GetLegacyConfigurationCategories()
    {
      return (IEnumerable<string>) new List<string>()
      {
        "ExportScheduleCreds"
      };
    }

    /// <summary>
    /// Like the other components, it exposes the whole MonitorSharedConfig section as the legacy
    /// object.
    /// </summary>
    protected override object GetLegacyConfigurationObject(Models.PublicConfiguration publicConfig)
    {
      return (object) this.MonitorSharedConfigSelector(publicConfig);
    }

    /// <summary>
    /// Holds the cached selector delegate and the singleton instance it is bound to.
    /// </summary>
    [Serializable]
    private sealed class CredentialsDelegateCache
    {
      public static Func<PublicConfiguration, MonitorSharedConfig> SelectMonitorSharedConfigCache;
      public static readonly ExportScheduleCredentialsComponent.CredentialsDelegateCache Instance = new ExportScheduleCredentialsComponent.CredentialsDelegateCache();

      public CredentialsDelegateCache()
      {
      }

      internal MonitorSharedConfig SelectMonitorSharedConfig(
        PublicConfiguration publicConfiguration)
      {
        return publicConfiguration.MonitorSharedConfig;
      }
    }
  }
}
