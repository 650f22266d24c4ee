using System;
using System.Data;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Action settings loaded from a database row, plus the per-entity configuration.
    /// </summary>
    [DataContract]
    public class InstructionInfoConfiguration : InstructionData
    {
        InstructionEntityCollection _EntityConfiguration;

        public InstructionInfoConfiguration() : base()
        {
        }

        /// <summary>
        /// Each column goes through ToDefault, so a DBNull or missing value becomes the type
        /// default, which can leave Browsable and IsPersistentConnection false even though the base
        /// defaults are true. Columns absent from the row throw when they are indexed.
        /// </summary>
        public InstructionInfoConfiguration(DataRow dr)
        {
            InstructionID = dr["InstructionId"].ToDefault<Guid>();
            AllowedEntities = dr["AllowedEntities"].ToDefault<long>();
            AtomicEntity = dr["AtomicEntity"].ToDefault<long>();            
            // The stored integer is cast without checking that it is a defined enum member.
            ExecutionContext = (eActionExecutionContext)dr["ExecutionContext"].ToDefault<int>();
            EncrypteData = dr["EncrypteData"].ToDefault<bool>();
            Title = dr["Title"].ToDefault<string>();
            Description = dr["Description"].ToDefault<string>();
            Category = dr["Category"].ToDefault<string>();
            // ActionCategory and Category are both filled from the Category column.
            ActionCategory = dr["Category"].ToDefault<string>();
            Browsable = dr["Browsable"].ToDefault<bool>();
            IsPersistentConnection = dr["IsPersistentConnection"].ToDefault<bool>();
            RegDisplayName = dr["RegDisplayName"].ToDefault<string>();
            // The entity configuration is stored in the row as XML and deserialized into the
            // collection here.
            EntityConfiguration = dr["EntityConfigurationXml"].ToDefault<string>().XmlToObject<InstructionEntityCollection>();
            MaxSelectedRows = dr["MaxSelectedRows"].ToDefault<int>();
            IsEvaluatable = dr["IsEvaluatable"].ToDefault<bool>();
        }

        /// <summary>
        /// Backed by the string ID. The getter throws when ID is null or not in a Guid format, for
        /// example after the default constructor.
        /// </summary>
        [DataMember]
        public Guid InstructionID
        {
            get { return new Guid(ID); }
            set { ID = value.ToString(); }
        }

        [DataMember]
        public InstructionEntityCollection EntityConfiguration
        {
            get { return _EntityConfiguration; }
            set { _EntityConfiguration = value; }
        }
    }
}
