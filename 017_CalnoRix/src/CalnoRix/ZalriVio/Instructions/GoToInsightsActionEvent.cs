/*
 * Fills a "Go to insights" action with values taken from the chosen record and, as configured,
 * from related entities above it. The instruction's Tag holds a dictionary from entity type to
 * configuration. For a record of a listed type, each configured property is added to the action's
 * bag if missing. It is then set from the record itself or from upward-related entities of the
 * property's type. The record identifier, entity type and table name are then written.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using ZalriVio.Client.Base.Registration;
    using Enums;
    using General;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.DataProviders.Common;

    /// <summary>
    /// Extention code for the "Go to insights" action.
    /// </summary>
    public class GoToInsightsActionEvent : ConsoleSideAgentControlActionEventHandler
    {
        public GoToInsightsActionEvent() { }

        /// <inheritdoc />
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Keys are the lowercase form of each property name, matching the lowercase lookups
            // used by these handlers.
            var pb = base.CreateDefaultActionPropertyBag();
            pb.Add("recordidentifier", new ActionProperty("RecordIdentifier", ActionPropertyType.String, false, "Record identifier"));
            pb.Add("viewtype", new ActionProperty("ViewType", ActionPropertyType.String, false, "View Type"));
            pb.Add("tablename", new ActionProperty("TableName", ActionPropertyType.String, false, "Table Name"));
            pb.Add("entitytype", new ActionProperty("EntityType", ActionPropertyType.String, false, "EntityType"));            
            return pb;
        }


        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            // Runs after the base handling, so the operation's progress display is not limited to
            // errors whatever the base set.
            e.Operation.ShowInProgressOnlyOnError = false;
        }
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var pi = InstructionFactory.GetInstructionByID(e.Action.InstructionId);
            var elementsToAddToFilter = pi.Tag as Dictionary<long, InstructionEntityConfiguration>;
            var rec = (paRecord)e.Record;
            if (elementsToAddToFilter.ContainsKey((long) ((paRecord)e.Record).EntityType))
            {
                var elementsToAdd = elementsToAddToFilter[(long)((paRecord)e.Record).EntityType];
                var relatedEntitiesProvider = Engine.GetProvider<IRelatedEntitiesProvider>();
                foreach (var prop in elementsToAdd.Properties)
                {
                    // A configured GeneralPropertyName is used as is; otherwise the name is the
                    // entity type's enum name followed by PropertyName, e.g. type name X and
                    // property Y give "XY".
                    var propertyName = prop.GeneralPropertyName ?? $"{(eEntityType)prop.EntityType}{prop.PropertyName}";
                    //extending the action property if needed
                    if (!e.Action.PropertyBag.ContainsKey(propertyName.ToLower()))
                    {
                        // Missing properties are created on demand as String properties under the
                        // lowercase key, with PropertyName as the description.
                        e.Action.PropertyBag.Add(propertyName.ToLower(), new ActionProperty(propertyName, ActionPropertyType.String, false, (prop.PropertyName)));
                    }

                    if (prop.EntityType == (long) rec.EntityType)
                    {
                        e.Action.SetProperty(propertyName, rec.Properties[prop.PropertyName]
                            .Value);
                    }
                    else
                    {
                        // Related entities of the property's type are searched upward from the
                        // record. With values "A" and "B" on two matches, the property becomes
                        // "A;B", and "<type>recordidentifier" gets their two identifiers joined
                        // the same way. A null or empty result leaves both unset.
                        var relatedEntities = relatedEntitiesProvider.GetRelatedEntities(rec,
                            EntityTypeSet.For(((eEntityType) prop.EntityType)),
                            RelationTraversalModes.Up);
                        if (relatedEntities != null)
                        {
                            if (relatedEntities.Count > 0)
                            {
                                string value = string.Join(";" ,relatedEntities.Select(c => c.Properties[prop.PropertyName].GetStringValue()).ToArray());
                                e.Action.SetProperty(propertyName.ToLower(), value);
                                var identifiers = string.Join(";" ,relatedEntities.Select(c => c.GetRecordIdentifier().ToString()).ToArray());
                                e.Action.SetProperty(((eEntityType)prop.EntityType).ToString() + "recordidentifier", identifiers.ToString());
                            }
                        }
                    }
                }
            }

            // The record's own identifier is written only when GetProperty returns null for it;
            // entity type and table name below are always overwritten.
            if (e.Action.GetProperty("Recordidentifier") == null)
            {
                e.Action.SetProperty("Recordidentifier", rec.GetRecordIdentifier()
                    .ToString());
            }
            e.Action.SetProperty("EntityType", (long)rec.EntityType);
            e.Action.SetProperty("TableName", rec.EntityName);
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }



    }
}
