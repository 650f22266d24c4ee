/*
 * Field adapter that keeps a field's value in the record property as a live PerfCounter and
 * applies incoming values to it. UpdateValue creates the counter on first use through
 * CreateCounterInstance and feeds it PerfData or tag/value requests. It clears the property on the
 * null-data tag and leaves other values to the PerfData base adapter. Counters get OnBeforeCommit
 * before being returned as database objects, and CreateSpecificUpdate turns counters into plain
 * PerfData updates.
 */
using System;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Serialization;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SchemaFields;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
  public class PerfCounterFieldAdapter : PerfDataFieldAdapter
  {
    public PerfCounterFieldAdapter()
    {
    }

    public override object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
    {
      // Auxiliary fields get no cache object at all.
      if (fieldDescriptor.IsAuxilaryField)
        return null;
       

      return base.CreateCacheObject(fieldDescriptor, context);
    }

    protected override PerfData CreateCounterInstance(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
    {
      // Only record contexts get a PerfCounter; other contexts get the base PerfData instance.
      if (!(context is RecordCacheCreationContext))
        return base.CreateCounterInstance(fieldDescriptor, context);

      PerfCounter pCounter = ZalriVioFieldAdapter.CreateTypeInstance(fieldDescriptor.ColumnType) as PerfCounter;
      if (pCounter == null) //if not defined by the column type, we create a default performance counter
      {
        pCounter = new PerfCounter();
      }
      RecordCacheCreationContext recContext = (context as RecordCacheCreationContext);
      if (recContext != null)
      {
        pCounter.Init(fieldDescriptor, recContext, ReadCounterBehavior(fieldDescriptor));
      }
      return pCounter;
    }

    public override PropertyUpdateResult UpdateValue(RecordProperty property, object value, PropertyUpdateType updateType, PropertyUpdateContext context)
    {
      RecordPropertyUpdateContext pContext = context as RecordPropertyUpdateContext;
      if (pContext == null)
        return base.UpdateValue(property, value, updateType, context);

      PerfCounter pCounter = null;

      bool myFirstTime = false;
      // Null becomes PerfData.NA and then takes the same path as any PerfData value.
      if (value == null)
      {
        value = PerfData.NA;
      }

     
      // A PerfData carrying NullData's tag empties the property. The result is NoUpdate if the
      // property was already empty; otherwise a prior counter is reset and the result reports the
      // old object replaced by null.
      if ((value is PerfData) && ((value as PerfData).Tag == PerfData.NullData.Tag))
      {
       
        //notify that his should be removed or respectivelly nulled
        Object prevVal = property.Value;
        property.Value = null;
        if (prevVal == null)
        {
          return PropertyUpdateResult.NoUpdate;
        }
        else
        {
          if (prevVal is PerfCounter)
            (prevVal as PerfCounter).Update(PerfData.Reset);
         return new PropertyUpdateResult(null, prevVal);
        }
      }


      // On first update the counter is created and stored in the property before the value is
      // applied.
      if (property.Value == null)
      {
        myFirstTime = true;
        pCounter = CreateCounterInstance(property.MetaData, new RecordCacheCreationContext(pContext.Record)) as PerfCounter;
        property.Value = pCounter;
      }
      else //otherwise we try to cast to the existing value
      {
        pCounter = property.Value as PerfCounter;
        if (pCounter == null)
        {
          // A non-counter value already in the property is left to the base adapter.
          return base.UpdateValue(property, value, updateType, context);
        }
      }

      // This is captured before any update, so every result below can report the prior state.
      Object oldVal = pCounter.ToPerfData();

      if (value is PerfData)
      {
        myFirstTime |= pCounter.Update((PerfData)value);
        return new PropertyUpdateResult(pCounter, oldVal);
      }

      // A tag/value request updates the tag first, then the value, and returns the counter with
      // the old snapshot.
      if (value is PerfCounterUpdateRequest)
      {
        PerfCounterUpdateRequest pcuRequest = value as PerfCounterUpdateRequest;
        if (pcuRequest != null)
        {
          myFirstTime |= pCounter.UpdateTag(pcuRequest.Tag);
          myFirstTime |= pCounter.UpdateValue(pcuRequest.Value);
          return new PropertyUpdateResult(pCounter, oldVal);
        }
      }

      // Other value types go to the base adapter. If this call created the counter and the base
      // reports no change, the new counter is still returned so its creation shows in the result.
      PropertyUpdateResult result = base.UpdateValue(property, value, updateType, context);

      if (myFirstTime)
      {
        
        if ((result == null)||!result.HasUpdate)
        {
          return new PropertyUpdateResult(pCounter, oldVal);
        }  
      }
      return result;
    }

    public override object GetDBObject(RecordProperty property)
    {
      
      return GetDBObject(property.MetaData, property.Value);
    }

    /// <summary>
    /// Both overloads end here, so any counter the base returns as the database object gets
    /// OnBeforeCommit first.
    /// </summary>
    public override object GetDBObject(ZalriVioFieldDescriptor metaData, object value)
    {
      object o = base.GetDBObject(metaData, value);

      if (o is PerfCounter)
      {
        (o as PerfCounter).OnBeforeCommit();
      }

      return o;
    }

    public override void DisposePropertyValue(RecordProperty property)
    {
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
        SeverityLevelCounter slevelCounter = value as SeverityLevelCounter;
        // A counter is copied field by field into a new plain PerfData, so the update carries
        // values rather than the live counter.
        if (value != null && value is PerfCounter )
        
        {
          //convert to perifData
          PerfData newVal = value as PerfData;
          PerfData convRes = new PerfData();
          convRes.fAvarageInHistory = newVal.fAvarageInHistory;
          convRes.fAvarageValue = newVal.fAvarageValue;
          convRes.fMaxValue = newVal.fMaxValue;
          convRes.fMinValue = newVal.fMinValue;
          convRes.fMaxInHistory = newVal.fMaxInHistory;
          convRes.LastValue = newVal.LastValue;
          convRes.SeverityLevel = newVal.SeverityLevel;
          convRes._oLastRemovedFromQueue = newVal._oLastRemovedFromQueue;
          convRes.Tag = newVal.Tag;

          value = convRes;

        }
        // slevelCounter was taken from the original value, so a SeverityLevelCounter still gets a
        // severity-level update, now carrying the converted PerfData.
        if (slevelCounter == null)
          return base.CreateSpecificUpdate(field, factory, propName, value);
        
        return CreateSeverityLevelCounterUpdate(slevelCounter, propName, value);
        
      }
      catch (Exception ex)
      {
        string strError = string.Format("Exception at CreateSpecificUpdate from PerfDataFieldAdapter, with type: {0}, table name : {1}, name: {2}", GetDataType(field), field.TableName, field.Name);
        logger.Error(strError, ex);
      }

      // After a logged exception an empty PerfDataUpdate is returned.
      return new PerfDataUpdate();
    }

    public SeverityLevelPropertyUpdate CreateSeverityLevelCounterUpdate( SeverityLevelCounter counter, string propName, object value)
    {
      SeverityLevelPropertyUpdate update = new SeverityLevelPropertyUpdate();
      update.PropertyName = propName;
      update.SetValue(value);
      update.AffecteFields = counter.GetCounterThresholdInfo();
      return update;
    }
  }
}
