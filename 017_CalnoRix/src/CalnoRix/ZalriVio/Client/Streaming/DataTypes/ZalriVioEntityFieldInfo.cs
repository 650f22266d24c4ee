/*
 * Describes one entity field: its name, database column, type and flags. Only TypeString is
 * serialized; Type resolves it on each access and is null when no type matches.
 */
using Newtonsoft.Json;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class ZalriVioEntityFieldInfo
	{
		public string Name { get; set; }

		[JsonIgnore]
		public Type Type => Type.GetType(TypeString);

		public string TypeString { get; set; }

		public string DBField { get; set; }

		public bool IsCounter { get; set; }

		public bool IsAnonymous { get; set; }

		public bool NAEnableMode { get; set; }

		public bool IsEncrypted { get; set; }
	}
}
