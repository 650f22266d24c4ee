/*
 * Declares how best-practice configuration changes are described and observed.
 * BPConfigurationUpdateType gives the kind of change and BPConfigurationUpdateSource gives which
 * part of the configuration changed. IBestPracticeConfiguration extends the add/remove contract of
 * IBestPracticeManagment with Update methods that take Settings objects. It also adds load and
 * unload events for the public and common configuration, one update event per source, and getters
 * for the keyed checklist, GARVIDEX and checklist-association collections.
 */
using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    /// <summary>
    /// The kind of change, with no explicit values, so Add=0, Remove=1 and Update=2.
    /// </summary>
    public enum BPConfigurationUpdateType
    {
        Add , Remove , Update
    }

    /// <summary>
    /// Ten sources in five pairs. Each checklist or Garvidex entity kind appears once on its own
    /// and once with a Behaviors suffix, which separates a change to the entity from a change to
    /// its behaviors.
    /// </summary>
    public enum BPConfigurationUpdateSource
    {
        Checklist,
        ChecklistBehaviors,
        ChecklistAssociation,
        ChecklistAssociationBehaviors,
        Garvidex,
        GarvidexBehaviors,
        GarvidexAssociation,
        GarvidexAssociationBehaviors,
        GarvidexRecordAssociation,
        GarvidexRecordAssociationBehaviors
    }
    
    /// <summary>
    /// Implementers provide both the inherited Add/Remove members and the Update, event and lookup
    /// members declared here.
    /// </summary>
    public interface IBestPracticeConfiguration : IBestPracticeManagment
    {
        event EventHandler PublicConfigurationUnloaded;
        event EventHandler PublicConfigurationLoaded;
        event EventHandler CommonConfigurationUnloaded;
        event EventHandler CommonConfigurationLoaded;

        /// <summary>
        /// One update event per BPConfigurationUpdateSource pair member, ten in all, each carrying
        /// BPConfigurationUpdateEventArgs.
        /// </summary>
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXBehaviorsUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> ChecklistUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> ChecklistBehaviorsUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXAssociationUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXAssociationBehaviorsUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> ChecklistAssociationUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> ChecklistAssociationBehaviorsUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXRecordAssociationUpdate;
        event EventHandler<BPConfigurationUpdateEventArgs> GARVIDEXRecordAssociationBehaviorsUpdate;
        void UpdateCheckList(ChecklistSettings checklist);
        void UpdateGARVIDEX(GARVIDEXSettings garvidex);
        void UpdateCheckListAssociation(ChecklistAssociation checklistAssociation);
        /// <summary>
        /// A GARVIDEX association is addressed through the checklist id it belongs to, passed
        /// alongside the settings.
        /// </summary>
        void UpdateGARVIDEXAssociation(string checklistId, GARVIDEXAssociationSettings garvidexAssociationSettings);
        /// <summary>
        /// A record-level GARVIDEX association is addressed through the checklist association id
        /// rather than a checklist id.
        /// </summary>
        void UpdateGARVIDEXAssociationOnRecord(string checklistAssociationId, GARVIDEXRecordAssoication garvidexRecordAssociation);
        /// <summary>
        /// Returns the keyed configuration collection rather than a plain list, so callers can
        /// reach entries by key.
        /// </summary>
        KeyedConfigurationCollection<GARVIDEXSettings> GetGARVIDEXSettingsCollection();
        KeyedConfigurationCollection<ChecklistSettings> GetChecklistSettingsCollection();
        KeyedConfigurationCollection<ChecklistAssociation> GetChecklistAssociationCollection();
        /// <summary>
        /// Returns object, so callers cast it according to source. garvidexId and clId select the entry,
        /// and which of them matter depends on source.
        /// </summary>
        object GetConfigObject(BPConfigurationUpdateSource source,string garvidexId , string clId);
    }
}
