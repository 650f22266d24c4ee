/*
 * Repository contract for best-practice data held as Item objects. It shares the add/remove
 * members of IBestPracticeManagment and is IDisposable. Its Update overloads mirror those of
 * IBestPracticeConfiguration but take ChecklistItem, GARVIDEXItem and association Item types. All
 * changes are reported through the single RepositoryChanged event, whose
 * BPConfigurationUpdateEventArgs carry the details. The Try lookups return a bool and an out value
 * instead of the keyed collections.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.BestPractices.Repository;
using CalnoRix.DrateVio.Lib.Caching;
using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    public interface IBestPracticeRepository : IBestPracticeManagment , IDisposable
    {
        event EventHandler<BPConfigurationUpdateEventArgs> RepositoryChanged;
        event EventHandler PublicConfigurationLoaded;
        /// <summary>
        /// Attaches the repository to a paConsoleEngine instance.
        /// </summary>
        void BindToZalriVio(paConsoleEngine engine);
        void UpdateCheckList(ChecklistItem checklist);
        void UpdateGARVIDEX(GARVIDEXItem garvidex);
        void UpdateCheckListAssociation(ChecklistAssociationItem checklistAssociation);
        void UpdateGARVIDEXAssociation(string checklistId, GARVIDEXAssociationItem garvidexAssociation);
        void UpdateGARVIDEXAssociationOnRecord(string checklistAssociationId, GARVIDEXRecordAssociationItem garvidexRecordAssociation);
        /// <summary>
        /// Builds a BPBehavior from an integer id and a string value.
        /// </summary>
        BPBehavior CreateBehavior(int id, string val);
        /// <summary>
        /// Checks a GarvidexCacheItemKey and returns a bool.
        /// </summary>
        bool IsValid(GarvidexCacheItemKey key);
        /// <summary>
        /// Takes a paAction for a completed GARVIDEX action.
        /// </summary>
        void OnGARVIDEXActionDone(paAction oAction);
        Collection<ChecklistItem> GetChecklistCollection();
        Collection<GARVIDEXItem> GetGARVIDEXCollection();
        /// <summary>
        /// The Try lookups follow the bool-plus-out pattern: the return value says whether the id
        /// was found, and the out parameter holds the match.
        /// </summary>
        bool TryGetGARVIDEX(string id , out GARVIDEXItem garvidex);
        bool TryGetchecklist(string id, out ChecklistItem ckl);
        /// <summary>
        /// Yields every checklist association for one record as a dictionary keyed by string.
        /// </summary>
        bool TryGetRecordChecklistAssociations(string recordId, out Dictionary<string, ChecklistAssociationItem> dict);
        bool TryGetChecklistAssociation(string cklAssociationId, out ChecklistAssociationItem cklItem);
    }
}
