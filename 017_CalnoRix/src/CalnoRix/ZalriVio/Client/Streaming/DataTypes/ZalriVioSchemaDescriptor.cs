/*
 * Groups a schema's input tables, black-listed entities and per-table value mappings with a schema
 * version, which JSON writes through a version converter. The parameterless constructor leaves
 * every collection and the version null.
 */
using System;
using System.Collections.ObjectModel;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class ZalriVioSchemaDescriptor
	{
		public ZalriVioSchemaDescriptor() { }

		/// <summary>
		/// Builds a new instance on each read with empty collections and a version of 0.0, so
		/// adding to one result never changes another.
		/// </summary>
		public static ZalriVioSchemaDescriptor Empty
		{
			get
			{
				var empty = new ZalriVioSchemaDescriptor 
				{ 
					InputTables = new Collection<InputTableInfo>(), 
					BlackListEntities = new Collection<BlackListEntityInfo>(),
					TablesValueMapping = new Collection<TableValueMappingInfo>(),
					SchemaVersion = new Version()
				};
				
				return empty;
			}
		}

		Version _SchemaVersion;
		[JsonConverter(typeof(VersionConverter))]
		public Version SchemaVersion { get { return _SchemaVersion; } set { _SchemaVersion = value; } }

		Collection<InputTableInfo> _InputTables;

		public Collection<InputTableInfo> InputTables 
		{ 

			get { return _InputTables; }

			set { _InputTables = value; }
		}



		Collection<BlackListEntityInfo> _BlackListEntities;

		public Collection<BlackListEntityInfo> BlackListEntities
		{ 

			get { return _BlackListEntities; }

			set { _BlackListEntities = value; }
		}

		Collection<TableValueMappingInfo> _TablesValueMapping;

		public Collection<TableValueMappingInfo> TablesValueMapping
		{

			get { return _TablesValueMapping; }

			set { _TablesValueMapping = value; }
		}
	}
}
