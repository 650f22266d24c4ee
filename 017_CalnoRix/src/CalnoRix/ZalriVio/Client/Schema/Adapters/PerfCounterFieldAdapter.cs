/*
 * Field adapter that stores performance-counter fields as live PerfCounter objects on records
 * instead of plain values. Record contexts get a counter created from the column type and
 * initialised against the record. Incoming PerfData or PerfCounterUpdateRequest values are applied
 * to that counter, and a pre-update copy is returned so callers see before and after. "Nulled"
 * data clears the property and resets the old counter. Non-record contexts and other value kinds
 * fall back to the PerfDataFieldAdapter base. Before committing, the counter gets its
 * OnBeforeCommit hook, and it is disposed with the property.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Serialization;


namespace CalnoRix.ZalriVio.Client.Schema.Adapters
{
    public class PerfCounterFieldAdapter : PerfDataFieldAdapter
    {
        public override object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            // Auxiliary fields get no cache object, so their property value starts out null.
            if (fieldDescriptor.IsAuxilaryField)
                return null;

            return base.CreateCacheObject(fieldDescriptor, context);
        }

        protected override PerfData CreateCounterInstance(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            // Record contexts are the only ones that get a PerfCounter; any other context uses the
            // base counter creation.
            if (context as RecordCacheCreationContext == null)
                return base.CreateCounterInstance(fieldDescriptor, context);//fallback

            // The column type may name a PerfCounter subclass; if it does not create one, a plain
            // PerfCounter is used.
            PerfCounter counter = CreateTypeInstance(fieldDescriptor.ColumnType) as PerfCounter;
            if (counter == null)
                counter = new PerfCounter();

            RecordCacheCreationContext context1 = context as RecordCacheCreationContext;
            if (context1 != null)
                counter.Init(fieldDescriptor, context1, ReadCounterBehavior(fieldDescriptor));
            
            return counter;
        }

        public override PropertyUpdateResult UpdateValue(RecordProperty property, object value, PropertyUpdateType updateType, PropertyUpdateContext context)
        {
            // This logic needs the record from a RecordPropertyUpdateContext, because it is used
            // to build a new counter's creation context.
            RecordPropertyUpdateContext ctx1 = context as RecordPropertyUpdateContext;
            if (ctx1 == null)
                return base.UpdateValue(property, value, updateType, context);//fallback

            PerfCounter counter = null;
            bool updated = false;
            
            // A null value is treated as the not-available PerfData. It then follows the normal
            // update path instead of reaching base.UpdateValue.
            if (value == null)
                value = PerfData.NA;

            if (value is PerfData)
            {
                var pdata = (value as PerfData);

                // Matching is by Tag only, so any PerfData carrying the NullData tag takes this
                // path.
                if (pdata.Tag == PerfData.NullData.Tag)//a nulled perfcounter
                {
                    /*
                        nulled perf counter means that perf counter exists but
                        its data cannot be retrieved, most likely because this 
                        perf counter moved to a longer retrieval interval
                     
                        reasons for setting nulled to NULL instead of updating the
                        existing perf counter:
                     
                        1. perf counter data became stale, obsolete and incorrect 
                        after this period, it is better to erase it rather than allow
                        user see non-current numbers
                     
                        2. this number of counter reports maybe high
                        like a 100 percent of perf counters added due to IO change
                        or any other global event. So there the data is lost, it is
                        not treated as bad numbers/information, it is reported as missing/unknown 
                     
                        3. some perf counter types may have memory leak issues and may be disposable

                        4. some memory can be saved don't initializing counter at all - thus save time, processor and memory on low end machiness

                     */
                    var oldValue = property.Value;
                    property.Value = null;

                    // A property that was already null reports NoUpdate, so repeated nulled
                    // reports do not produce changes.
                    if (oldValue == null)
                        return PropertyUpdateResult.NoUpdate;

                    if (oldValue is PerfCounter)
                        updated |= (oldValue as PerfCounter).Update(PerfCounter.Reset);
                    // The result holds a null new value and the old counter object itself, not a
                    // copy.
                    return new PropertyUpdateResult(null, oldValue);
                }
            }


            // A new counter sets updated to true, so its creation is reported even when
            // base.UpdateValue below reports no change.
            if (property.Value == null)
            {
                updated = true;
                counter = CreateCounterInstance(property.MetaData, new RecordCacheCreationContext(ctx1.Record)) as PerfCounter;
                property.Value = counter;

            }
            else
            {
                counter = property.Value as PerfCounter;
                // An existing non-PerfCounter value is left to the base adapter.
                if (counter == null)
                    return base.UpdateValue(property, value, updateType, context);
            }

            // The copy is taken before any mutation, so the result's old value reflects the
            // counter's previous state. For a new counter it is a copy of the fresh counter, not
            // null.
            object oldCounter = counter.CreateCopy();
            
            if (value is PerfData)
            {
                updated |= counter.Update((PerfData)value);
                return new PropertyUpdateResult(counter, oldCounter);
            }

            if (value is PerfCounterUpdateRequest)
            {
                PerfCounterUpdateRequest request = value as PerfCounterUpdateRequest;
                if (request != null)
                {
                    // The tag is updated before the value.
                    updated |= counter.UpdateTag(request.Tag);
                    updated |= counter.UpdateValue(request.Value);
                    return new PropertyUpdateResult(counter, oldCounter);
                }
            }

            // Values that are neither PerfData nor an update request go to the base adapter. If a
            // counter was created here and the base reports no update, the new counter and its
            // copy are returned instead.
            PropertyUpdateResult result = base.UpdateValue(property, value, updateType, context);
            if (updated)
            {
                if ((result == null) || (!result.HasUpdate))
                    return new PropertyUpdateResult(counter, oldCounter);
            }
            return result;
        }

        public override object GetDBObject(RecordProperty property)
        {
            // Delegates to the descriptor-and-value overload, so both entry points run the
            // OnBeforeCommit hook.
            return this.GetDBObject(property.MetaData, property.Value);
        }
        
        public override object GetDBObject(ZalriVioFieldDescriptor metaData, object value)
        {
            object p = base.GetDBObject(metaData, value);
            // The hook runs on the object returned by the base method, and only when that object
            // is a PerfCounter.
            if (p is PerfCounter)
            {
                (p as PerfCounter).OnBeforeCommit();
            }
            return p;
        }

        public override void DisposePropertyValue(RecordProperty property)
        {
            // Only PerfCounter values are disposed; other property values are left untouched.
            PerfCounter counter = property.Value as PerfCounter;
            if (counter != null)
            {
                counter.Dispose();
            }

        }

        public override PropertyUpdate CreateSpecificUpdate(ZalriVioFieldDescriptor field, IPropertyUpdateFactory factory, string propName, object value)
        {
            try
            {
                // The type test uses the original value, before it is replaced with a PerfData
                // snapshot below.
                SeverityLevelCounter counter = value as SeverityLevelCounter;
                if (value != null)
                {
                    // A live counter is replaced by a new PerfData with the same statistics and
                    // tag, so the update carries the values instead of a reference to the mutable
                    // counter.
                    if (value is PerfCounter)
                    {
                        PerfData orgVal = value as PerfData;
                        value = new PerfData()
                        {
                            fAvarageInHistory = orgVal.fAvarageInHistory,
                            fAvarageValue = orgVal.fAvarageValue,
                            fMaxValue = orgVal.fMaxValue,
                            fMinValue = orgVal.fMinValue,
                            fMaxInHistory = orgVal.fMaxInHistory,
                            LastValue = orgVal.LastValue,
                            SeverityLevel = orgVal.SeverityLevel,
                            _oLastRemovedFromQueue = orgVal._oLastRemovedFromQueue,
                            Tag = orgVal.Tag

                        };
                    }
                }
                // SeverityLevelCounter values get a severity-level update that carries threshold
                // info; all other values use the base update.
                return (counter != null) ? CreateSeverityLevelCounterUpdate(counter, propName, value) : base.CreateSpecificUpdate(field, factory, propName, value);
            }
            catch (System.Exception ex)
            {

                var message = $"Exception at CreateSpecificUpdate from PerfDataFieldAdapter, with type: {this.GetDataType(field)}, table name : {field.TableName}, name: {field.Name}";
                logger.Error(message, ex);
            }

            // After a logged exception, an empty PerfDataUpdate is returned instead of throwing.
            return new PerfDataUpdate() ;
        }

        public SeverityLevelPropertyUpdate CreateSeverityLevelCounterUpdate(SeverityLevelCounter counter, string propName, object value)
        {
            SeverityLevelPropertyUpdate update = new SeverityLevelPropertyUpdate { PropertyName = propName};
            update.SetValue(value);
            // The counter's threshold info goes into AffecteFields alongside the value.
            update.AffecteFields = counter.GetCounterThresholdInfo();

            return update;
        }
    }
}
