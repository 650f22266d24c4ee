/*
 * Names an entity and holds its field list; the parameterless constructor leaves Fields null,
 * while the one taking a name starts it as an empty collection.
 */
using System.Collections.ObjectModel;
using System.Runtime;
using CalnoRix.ZalriVio.Client.Entities;
using System.Runtime.Versioning;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class ZalriVioEntityInfo
	{
		public ZalriVioEntityInfo() { }

		public ZalriVioEntityInfo(string entity)
		{
			Entity = entity;
			Fields = new Collection<ZalriVioEntityFieldInfo>();
		}

		public Collection<ZalriVioEntityFieldInfo> Fields { get; set; }

		public string Entity { get; set; }

	}
}
