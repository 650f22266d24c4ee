namespace CalnoRix.ZalriVio.Client.Records.Service
{
    using System;
    using System.Linq;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Schema.Properties;

    /// <summary>Represents a Service which is a machine  sub-resource</summary>
    public class paServiceRecord : paMachineResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paMachineResourceRecord"/> class from DB</summary>
        /// <param name="param">The DB record creation parameters</param>
        public paServiceRecord(MachineResourceCreationParam param)
            : base(param)
        {
            // Only the DB constructor sets the service data. oData is stored in EP, so Identity
            // and the State and StartupType lookups read this object.
            oData = new paServiceRecordData(this);
        }

        /// <summary>Initializes a new instance of the <see cref="paMachineResourceRecord"/> <see>
        ///         <cref>paMachineResourceRecord</cref>
        ///     </see>
        ///     from code
        /// </summary>
        /// <param name="machine">the machine</param>
        /// <param name="p">The record creation parameters</param>
        public paServiceRecord(paMachineRecord machine, RecordCreationParams p = null)
            : base(machine, p)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return eEntityType.Services;
            }
        }

        /// <summary>Gets or sets the Service Data</summary>
        /// <value>The data.</value>
        public paServiceRecordData oData
        {
            get
            {
                // The cast assumes EP holds a paServiceRecordData; any other type throws
                // InvalidCastException here.
                return (paServiceRecordData)this.EP;
            }

            set
            {
                this.EP = value;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Identity is the service display name, so oData must have been set before this is
                // read.
                return this.oData.ServiceDisplayName;
            }
        }

        /// <summary>Gets the record resource identifier.</summary>
        /// <returns>resource id.</returns>
        public override int GetResourceId()
        {
            return this.ObjectId;
        }

        /// <summary>Gets the record property display value.</summary>
        /// <param name="recordProp">The record property.</param>
        /// <param name="valueBefore">The value of the db column before update/insert.</param>
        /// <returns>Display value for UI by property name.</returns>
        protected override string GetRecordPropValue(RecordProperty recordProp, object valueBefore = null)
        {
            // State always shows the adapter's current DB value and ignores valueBefore.
            if (recordProp.PropertyName == "State")
            {
                // The stored value is parsed as an int and cast to the enum. Convert.ToInt32
                // throws on non-numeric text, and a number with no enum member still passes the
                // cast.
                return CalnoRix.ZalriVio.Extensions.Description((SERVICE_STATUS_PROCESS)Convert.ToInt32(recordProp.MetaData.Adapter.GetDBObject(recordProp).ToString()));
            }

            if (recordProp.PropertyName == "StartupType")
            {
                // For StartupType, a supplied before-value takes priority, so a change can be
                // shown with its old startup type.
                if (valueBefore != null)
                {
                    return CalnoRix.ZalriVio.Extensions.Description((SERVICE_STRARTUP_TYPE)Convert.ToInt32(valueBefore.ToString()));
                }

                return CalnoRix.ZalriVio.Extensions.Description((SERVICE_STRARTUP_TYPE)Convert.ToInt32(recordProp.MetaData.Adapter.GetDBObject(recordProp).ToString()));
            }

            return base.GetRecordPropValue(recordProp, valueBefore);
        }
    }
}
