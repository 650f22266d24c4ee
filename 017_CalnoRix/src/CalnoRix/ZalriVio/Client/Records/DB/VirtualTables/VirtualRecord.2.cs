/*
 * Wraps an arbitrary source object as a virtual record of a given table. CreateFromSource assigns
 * a new GUID as the ID, or reuses the source's ID when the source is itself a paRecord.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class VirtualRecord : paRecord
    {
        public VirtualRecord(RecordCreationParams param, object source) : base(param)
        {
            // The source object is stored as given and exposed read-only through Source.
            this.Source = source;
        }

        public static VirtualRecord CreateFromSource(string table, object source, IServiceProvider serviceProvider)
        {
            var id = Guid.NewGuid().ToString();

            // check if the record source is in fact a ZalriVio record - then copy it's ID
            if (source is paRecord rec)
                id = rec.ID;

            var data = new ZalriVioRecordData()
            {
                RecordId = id,
                TableName = table,
            };

            return new VirtualRecord(new RecordCreationParams(data) { ServiceProvider = serviceProvider}, source);
        }

        public override eEntityType EntityType => eEntityType.Virtual;

        /// <summary>
        /// Identity is the entity name and the ID joined by " - ".
        /// </summary>
        public override string Identity => $"{EntityName} - {ID}";

        public object Source { get; private set; }
    }
}
