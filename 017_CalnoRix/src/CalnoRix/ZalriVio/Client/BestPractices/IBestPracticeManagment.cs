/*
 * Shared add/remove/existence contract for checklists, GARVIDEX entries and their associations,
 * inherited by both IBestPracticeConfiguration and IBestPracticeRepository. Adds take full
 * Settings or association objects. Removes take only string ids, and association removals also
 * take the parent id.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    public interface IBestPracticeManagment
    {
        /// <summary>
        /// Adds take the whole settings object, so the entry's id comes from that object, not from
        /// a separate argument.
        /// </summary>
        void AddCheckList(ChecklistSettings checklist);
        void AddGARVIDEX(GARVIDEXSettings garvidex);
        void AddCheckListAssociation(ChecklistAssociation checklistAssociation);
        void AddGARVIDEXAssociation(string checklistId, GARVIDEXAssociationSettings garvidexAssociationSettings);
        void AddGARVIDEXAssociationOnRecord(string checklistAssociationId, GARVIDEXRecordAssoication garvidexRecordAssociation);
        /// <summary>
        /// Removal is by id alone.
        /// </summary>
        void RemoveCheckList(string id);
        void RemoveGARVIDEX(string id);
        void RemoveCheckListAssociation(string checklistAssociationId);
        /// <summary>
        /// Removes checklist associations by record id rather than by checklist association id.
        /// </summary>
        void RemoveCheckListAssociationOnRecord(string recordId);
        /// <summary>
        /// Argument order is record id first and checklist id second, the reverse of
        /// AddGARVIDEXAssociation, which has no record id.
        /// </summary>
        void RemoveGARVIDEXAssociation(string recordId, string checklistId);
        /// <summary>
        /// Both the checklist association id and the record association id are needed to locate the
        /// entry.
        /// </summary>
        void RemoveGARVIDEXAssociationOnRecord(string checklistAssociationId, string garvidexRecordAssociationId);
        /// <summary>
        /// The two name checks take a name, not an id, and return whether an entry with that name
        /// exists.
        /// </summary>
        bool IsGARVIDEXNameExist(string name);
        bool IsChecklistNameExist(string name);
    }
}
