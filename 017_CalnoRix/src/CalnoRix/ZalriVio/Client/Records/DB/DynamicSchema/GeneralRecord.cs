using CalnoRix.ZalriVio.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema
{
    /// <summary>
    /// This is a default record for entities without a dedicated record type
    /// </summary>
    [Serializable]
    public class GeneralRecord : paRecord
    {
        public GeneralRecord(RecordCreationParams param) : base(param)
        {}

        /// <summary>
        /// Every entity that uses this record type reports the type None.
        /// </summary>
        public override eEntityType EntityType => eEntityType.None;

        /// <summary>
        /// For example, EntityName "Device" and ID 42 give "Device - 42".
        /// </summary>
        public override string Identity => $"{this.EntityName} - {this.ID}";
    }

    /// <summary>
    /// this is the GeneralRecord Factory that gets the creation params,
    /// and create a generalRecord accordingly 
    /// </summary>
    public class GeneralRecordCreator : IRecordCreationProvider
    {
        public RecordCreationParams CreateCreationParams(ZalriVioRecordData data, System.IServiceProvider serviceProvider)
        {
            return new RecordCreationParams { Data = data, ServiceProvider = serviceProvider };
        }

        /// <summary>
        /// The record data carries only the table name and the record ID.
        /// </summary>
        public RecordCreationParams CreateCreationParams(string tableName, string recordID, System.IServiceProvider serviceProvider)
        {
            return new RecordCreationParams
            {
                Data = new ZalriVioRecordData(tableName, recordID),
                ServiceProvider = serviceProvider
            };
        }

        public paRecord CreateRecord(RecordCreationParams creationParams)
        {
            var  general = new GeneralRecord(creationParams);
            // With null Data, the record is returned with no data applied.
            if (creationParams.Data != null)
            {
              var result = general.UpdateRecordData(creationParams.Data);

            }
            
            return general;
        }
    }
}
