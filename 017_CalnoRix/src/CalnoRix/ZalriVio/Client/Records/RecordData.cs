/*
 * Wraps a paRecord and reads its named properties as strings, typed values, counter values or
 * split lists. When the record's Properties is null, the string reader returns an empty string and
 * the typed reader returns default(T).
 */
using System;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.Common.Enums;
using System.Linq.Expressions;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordData
	{
		protected paRecord record = null;

        public RecordData(paRecord record)
		{
			this.record = record;
		}

		public paRecord Record
		{
			get
			{
				return (record);
			}
		}

       
		public string GetStringProperty(string propName)
		{
			if (record.Properties != null)
				return (this.record.Properties[propName].GetStringValue());

			return  (string.Empty);
		}

		protected bool IsEnabledValue(string propName)
		{
			// The comparison is ordinal and case-sensitive, so "enabled" gives false, and so does
			// a record with null Properties.
			bool ret = string.Equals(GetStringProperty(propName), "Enabled");
			return(ret);
		}


		public T GetPropertyValue<T>(string propName)
		{
			if(this.record.Properties != null)
				return (this.record.Properties[propName].GetProeprtyData<T>());
			return (default(T));
		}

		public float GetCounterValue(string propName, CounterProperties counterProp)
		{
			return (this.record.GetCounterValue(propName, counterProp));
		}

		public float GetCounterValue(string propName)
		{
			return (this.record.GetCounterValue(propName, CounterProperties.Default));
		}

		public string[] GetMultiStringProperty(string propName)
		{
			string value = GetStringProperty(propName);

			if (string.IsNullOrEmpty(value) == true)
				return (new string[0]);

			// For example "a;b\r\nc" gives ["a","b","c"]; RemoveEmptyEntries drops the blank that
			// the \r\n pair would otherwise leave.
			string[] parts = value.Split(new char[] { '\n', '\r',';' }, StringSplitOptions.RemoveEmptyEntries);

			return (parts);
		}
	}
}
