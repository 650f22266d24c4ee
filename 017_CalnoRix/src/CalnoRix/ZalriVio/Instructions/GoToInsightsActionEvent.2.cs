/*
 * Fills an action with values taken from the selected record and from entities related to it,
 * without showing any UI. When the action is created, the instruction's Tag supplies a
 * per-entity-type configuration. That configuration lists properties to read either from the
 * record itself or from related entities found by walking up the relations. The record identifier,
 * entity type and table name are always set at the end.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GoToInsightsActionEvent : ConsoleSideAgentControlActionEventHandler
    {
        public GoToInsightsActionEvent()
            : base()
        { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Four string properties are added to the base bag under lowercase keys, while their
            // display names keep their original casing.
            ActionPropertyBag properties = base.CreateDefaultActionPropertyBag();
            properties.Add("recordidentifier", new ActionProperty("RecordIdentifier", ActionPropertyType.String, false, "Record identifier"));
            properties.Add("viewtype", new ActionProperty("ViewType", ActionPropertyType.String, false, "View Type"));
            properties.Add("tablename", new ActionProperty("TableName", ActionPropertyType.String, false, "Table Name"));
            properties.Add("entitytype", new ActionProperty("EntityType", ActionPropertyType.String, false, "EntityType"));
            return properties;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            // Setting this flag to false makes the operation's progress show even when it
            // succeeds.
            e.Operation.ShowInProgressOnlyOnError = false;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The instruction Tag is read as a map from the numeric entity type to its
            // configuration, and the current record's entity type picks the entry to use.
            Dictionary<long, InstructionEntityConfiguration> dic = InstructionFactory.GetInstructionByID(e.Action.InstructionId).Tag as Dictionary<long, InstructionEntityConfiguration>;
            paRecord record = (paRecord)e.Record;

            if (dic.ContainsKey((long)((paRecord)e.Record).EntityType))
            {
                InstructionEntityConfiguration ic = dic[(long)((paRecord)e.Record).EntityType];
                var provider = Engine.GetProvider<IRelatedEntitiesProvider>();
                foreach (var iProperty in ic.Properties)
                {
                    // The key is GeneralPropertyName when that is set, and otherwise the
                    // entity-type enum name followed by the property name, so eVM with "Name"
                    // gives "eVMName".
                    var hashName = iProperty.GeneralPropertyName ?? string.Format("{0}{1}", ((eEntityType)iProperty.EntityType).ToString(), iProperty.PropertyName);

                    // A string property is created under the lowercased key when the bag lacks it,
                    // so the values set below have an entry.
                    if (!e.Action.PropertyBag.ContainsKey(hashName.ToLower()))
                    {
                        e.Action.PropertyBag.Add(hashName.ToLower(), new ActionProperty(hashName, ActionPropertyType.String, false, iProperty.PropertyName));
                    }

                    // A property of another entity type is read from related entities found upward
                    // from the record, and a property of the record's own type is read directly
                    // from the record.
                    if (iProperty.EntityType != (long)record.EntityType)
                    {
                        var list = provider.GetRelatedEntities(record, EntityTypeSet.For((eEntityType)iProperty.EntityType), RelationTraversalModes.Up);

                        if (list != null && list.Count > 0)
                        {
                            // The values are joined with ";", so two related records holding "A"
                            // and "B" give "A;B". The related records' identifiers are joined the
                            // same way and stored under the enum name plus "recordidentifier".
                            string values = string.Join(";",list.Select(r=> r.Properties[iProperty.PropertyName].GetStringValue()).ToArray());
                            e.Action.SetProperty(hashName.ToLower(), values);

                            string values2 = string.Join(";", list.Select(r => r.GetRecordIdentifier().ToString()));
                            e.Action.SetProperty(string.Format("{0}{1}", ((eEntityType)iProperty.EntityType).ToString(), "recordidentifier"), values2.ToString());
                        }
                    }
                    else
                    {
                        // This branch uses the key in its original casing and sets the raw
                        // property value, not its string form.
                        e.Action.SetProperty(hashName, record.Properties[iProperty.PropertyName].Value);
                    }
                }                
            }

            // The record's own identifier is written only when no configured property has already
            // set "Recordidentifier".
            if (e.Action.GetProperty("Recordidentifier") == null)
            {
                e.Action.SetProperty("Recordidentifier", record.GetRecordIdentifier().ToString());
            }
            e.Action.SetProperty("EntityType", (long)record.EntityType);
            e.Action.SetProperty("TableName", record.EntityName);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
