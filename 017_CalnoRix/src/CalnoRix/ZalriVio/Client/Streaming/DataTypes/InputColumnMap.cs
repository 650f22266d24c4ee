/*
 * Maps one input column to a field, holding its column type, names, default value, formatter,
 * managed type, order, counter and nullable flags, and an optional value mapping keyed by string.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class InputColumnMap
	{
		public InputColumnMap()
		{
		}


		#region Properties

		public CalnoRix.ZalriVio.Uploader.InputTablesColumnsType ColumnType { get; set; }

		public string ZalriVioField { get; set; }

		/// <summary>
		/// The column's name in the upload table, which is its Name.
		/// </summary>
		public string DBField => Name;

		public string DefaultVal { get; set; }

		public IActivityFormatter Formatter { get; set; }

		/// <summary>
		/// True only when the dictionary exists and has at least one entry; null and empty both
		/// give false.
		/// </summary>
		public bool HasValuesMapping
		{
			get
			{
				return ValuesMapping != null && ValuesMapping.Count > 0;
			}
		}

		public bool IsCounter { get; set; }

		public bool IsNullable { get; set; }

		public Type ManagedType { get; set; }

		public string Name { get; set; }

		public int Order { get; set; }

		public Dictionary<string, CalnoRix.ZalriVio.Uploader.ValueMappingInfo> ValuesMapping { get; set; }

		#endregion
	}
}
