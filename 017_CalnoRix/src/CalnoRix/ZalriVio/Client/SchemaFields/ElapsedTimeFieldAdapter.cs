/*
 * Stores a DateTime-based field as ElapsedTime objects, each pairing a start time with a record.
 * Incoming updates are reduced to the start time first. A new ElapsedTime is built only when a
 * record context is given and the start time differs from the held one. Serialization stores the
 * start time in UTC and deserialization turns it back into local time, using DateTime.MinValue
 * when no usable value exists. Reports and expressions measure elapsed time in whole seconds. The
 * static logger is only used when building a property update fails.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Attributes;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Serialization;
using System;
using System.Linq;
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public class ElapsedTimeFieldAdapter :DateTimeFieldAdapter
    {
       

        public ElapsedTimeFieldAdapter() : base()
        {

        }
        public override object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor,
            CacheCreationContext context)
        {
            // Cache entries start as an ElapsedTime with DateTime.MinValue and no record.
            return new ElapsedTime(DateTime.MinValue, null);
        }


        public override PropertyUpdateResult UpdateValue(RecordProperty property, object value,
                PropertyUpdateType updateType, PropertyUpdateContext context)
        {
            var time = value as ElapsedTime;

            // Unwrapping lets callers pass either an ElapsedTime or a plain DateTime.
            if (time != null)
            {
                value = time.StartTime;
            }
            if (!(value is DateTime))
                return PropertyUpdateResult.NoUpdate;


            // A start time equal to DateTime.MinValue converted to local time counts as no value
            // and is ignored.
            if (value is DateTime && (DateTime)value == DateTime.MinValue.ToLocalTime())
            {
                return PropertyUpdateResult.NoUpdate;
            }

            var elapsedTimeRecProp = context as RecordPropertyUpdateContext;

            if (elapsedTimeRecProp == null)
            {
                // Other non-null contexts fall back to plain DateTime handling in the base
                // adapter; a null context yields no update.
                if (context != null)
                {
                    return base.UpdateValue(property, value, updateType, context);
                }

                return PropertyUpdateResult.NoUpdate;
            }

            var startTime = (DateTime)value;

            var currEllapsedTime = property.Value as ElapsedTime;

            // If the held start is 10:00 and the new start is 10:00, nothing changes; a new start
            // of 10:05 replaces the held object with a new one tied to the context's record.
            if (currEllapsedTime == null || currEllapsedTime.StartTime != startTime)
            {
                var newElapsedTime = new ElapsedTime(startTime, elapsedTimeRecProp.Record);
                property.Value = newElapsedTime;

                if (currEllapsedTime != null)
                {
                    // currEllapsedTime still refers to the replaced object, so the result carries
                    // both the new and the old value.
                    var originalElapsedTime = currEllapsedTime.CreateCopy();
                    return new PropertyUpdateResult(newElapsedTime, originalElapsedTime);
                }
                else
                {
                    return new PropertyUpdateResult(newElapsedTime);
                }
            }
            return PropertyUpdateResult.NoUpdate;
        }

        public override object PrepareValueForSerialization(object value, ZalriVioFieldDescriptor field)
        {
            // Anything that is not an ElapsedTime is written as DateTime.MinValue.
            if (!(value is ElapsedTime))
            {
                return DateTime.MinValue;
            }
            return ((ElapsedTime)value).StartTime.ToUniversalTime();
        }
        public override object PrepareValueAfterDeserialization(object value, ZalriVioFieldDescriptor field)
        {
            if (value == null || !(value is DateTime))
            {
                return DateTime.MinValue;
            }

            // Reverses the UTC conversion done at serialization.
            return ((DateTime)value).ToLocalTime();
        }

        public override object GetDBObject(RecordProperty property)
        {
            return GetDBObject(property.MetaData, property.Value);
        }

        public override object GetDBObject(ZalriVioFieldDescriptor metaData, object value)
        {
            var elapsedTime = value as ElapsedTime;
            if (elapsedTime == null)
            {
                // ElapsedTime values are passed through as they are; other values use the base
                // DateTime conversion.
                return base.GetDBObject(metaData, value);
            }

            return elapsedTime;
        }
        public override object FormatIncidentProperty(RecordProperty property)
        {
            var time = property.Value as ElapsedTime;
            if (time == null)
            {
                // With no ElapsedTime, TimeSpan.MinValue is returned instead of a second count.
                return TimeSpan.MinValue;
            }

            // The cast truncates, so 90.7 elapsed seconds reports as 90.
            return (int)time.Elapsed.TotalSeconds;

        }

        protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
        {
            double num = Convert.ToDouble(expressionTerm);
            return new TimeSpan(0, 0, (int)num);
        }

        public override PropertyUpdate CreateSpecificUpdate(ZalriVioFieldDescriptor field, IPropertyUpdateFactory factory, string propName, object value)
        {
            try
            {
                var update = factory.GetPropertyUpdateByType(typeof(DateTime));
                // The update is created for DateTime, so it is given the start time rather than
                // the ElapsedTime wrapper.
                if (value is ElapsedTime elapsedTime)
                {
                    value = elapsedTime.StartTime;
                }
                update.PropertyName = propName;
                update.SetValue(value);
                return update;
            }
            catch (Exception exc)
            {
                // Errors are logged with the field's type, table and name, and a DefaultUpdate is
                // returned so the caller still gets an update object.
                var errMessage = $"Exception at CreateSpecificUpdate from ElapsedTimeFieldAdapter, with type: {GetDataType(field)}, table name : {field.TableName}, name: {field.Name}";
                Log.Error(errMessage, exc);
                return new DefaultUpdate();
            }
        }

        private static readonly ILog Log;
        static ElapsedTimeFieldAdapter()
        {
            Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
    }
}
