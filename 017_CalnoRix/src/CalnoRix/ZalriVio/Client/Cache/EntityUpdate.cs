/*
 * Snapshots a record as an entity update for the cache. Add-type updates copy each property into
 * Properties, keyed by field descriptor. Unusable counters become null, and other counters are
 * copied along with their tag where the settings name a tag field. Virtual fields are then
 * evaluated against the record.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class EntityUpdate : UpdateBase 
	{
		public const byte CatalogType = 0;
		public const byte AddUpdateType = 1;
		public const byte RemoveUpdateType = 2;
		public const byte ConnectUpdateType = 3;
		public const byte DisconnectUpdateType = 4;

		/// <summary>
		/// Catalog and connect updates count as adds, and disconnect counts as a remove.
		/// </summary>
		public bool IsAddUpdate => (UpdateType == AddUpdateType) || (UpdateType == ConnectUpdateType) || (UpdateType == CatalogType);
		public bool IsRemoveUpdate => (UpdateType == RemoveUpdateType) || (UpdateType == DisconnectUpdateType);

		public byte UpdateType = AddUpdateType;

		public Dictionary<ZalriVioFieldDescriptor, object> Properties;

		public ZalriVioTableSchema Table;

		public EntityUpdate(paRecord record, byte type, TableActivitySettings tableSettings, DateTime time)
		{
			UpdateKind = UpdateKind.Entity;

			_time = time;

			RecordId = record.GetRecordIdentifier();

			UpdateType = type;

			Table = ZalriVioSchemaFactory.Schema[record.EntityName];

			// Remove and disconnect updates carry no Properties, so the dictionary stays null for
			// them.
			if (!IsAddUpdate)
				return;
			
			Properties = new Dictionary<ZalriVioFieldDescriptor, object>();

			var machineRecord = record as paMachineRecord;

			if (record.Properties != null)
			{
				foreach (var property in record.Properties.Values)
				{
					var value = property.Value;

					if (value is PerfCounter counter)
					{
						// Nulls disabled or faulted counters, and any non-auxiliary field of a
						// machine record that is not yet ready.
						if (counter.IsDisabled() || counter.IsFaulted() || IsMachineRecordRelatedCounter(machineRecord, property.MetaData))
							value = null;
						else
						{
							var settings = tableSettings.GetFieldSettings(property.PropertyName);
							if (settings != null)
							{
								if (settings.TagValueField != null)
									Properties[settings.TagValueField] = counter.Tag;
							}

							value = counter.CreateCopy();
						}
					}

					Properties[property.MetaData] = value;
				}

				// Virtual fields are added only when the record had properties, and they overwrite
				// any entry above with the same descriptor.
				foreach (var field in tableSettings.VirtualFields.Values)
					Properties[field.FieldDescriptor] = field.GetRecordValue(record);
			}
		}

		private bool IsMachineRecordRelatedCounter(paMachineRecord machineRecord, ZalriVioFieldDescriptor field)
		{
			if (machineRecord != null && !machineRecord.IsReady && !field.IsAuxilaryField )
				return true;

			return false;
		}
	}
}
