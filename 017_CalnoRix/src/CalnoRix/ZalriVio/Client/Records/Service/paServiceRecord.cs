/*
 * Represents a service on a machine and turns its stored State and StartupType numbers into enum
 * descriptions for display. paServiceRecord overrides GetRecordPropValue for those two properties.
 * paServiceRecordData wraps a record and gives typed string getters; these fall back to the raw
 * text when it does not parse as an enum.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.Service
{
    public class paServiceRecord : paMachineResourceRecord
    {
        public paServiceRecord(MachineResourceCreationParam param) : base(param)
        {
            // oData wraps this record, so its getters read this record's properties. Identity
            // reads the display name through it.
            oData = new paServiceRecordData(this);
        }

        public paServiceRecord(paMachineRecord machine, RecordCreationParams p = null) : base(machine, p)
        {
        }

        #region Public Functions
        
        public override eEntityType EntityType { get { return eEntityType.Service; } }
        
        #endregion
        
        public paServiceRecordData oData { get; set; }

        public override string Identity
        {
            get
            {
                return oData.ServiceDisplayName;
            }
        }

        public override int GetResourceId()
        {
            return ObjectId;
        }

        /// <summary>
        /// For State, the adapter's stored object is converted to int, cast to
        /// SERVICE_STATUS_PROCESS and described; a stored 4 becomes the Description of that enum's
        /// value 4. StartupType uses valueBefore when it is given, so a previous value can be
        /// described; otherwise it reads the stored object. Convert.ToInt32 throws on non-numeric
        /// text.
        /// </summary>
        protected override string GetRecordPropValue(RecordProperty recordProp, object valueBefore = null)
        {
            if (recordProp.PropertyName == "State")
            {
                return ((SERVICE_STATUS_PROCESS)Convert.ToInt32((recordProp.MetaData.Adapter.GetDBObject(recordProp)).ToString())).Description();
            }
            else if (recordProp.PropertyName == "StartupType")
            {
                if (valueBefore != null)
                    return ((SERVICE_STRARTUP_TYPE)Convert.ToInt32(valueBefore.ToString())).Description();
                else
                    return ((SERVICE_STRARTUP_TYPE)Convert.ToInt32((recordProp.MetaData.Adapter.GetDBObject(recordProp)).ToString())).Description();
            }
            else
            {
                return base.GetRecordPropValue(recordProp, valueBefore);
            }
        }
    }

    public class paServiceRecordData : RecordData
    {

        public paServiceRecordData(paRecord record) : base(record)
        {
        }

        public string ServiceSystemName
        {
            get
            {
                return GetStringProperty("ServiceSystemName");
            }
        }

        public string ServiceDisplayName
        {
            get
            {
                return GetStringProperty("ServiceDisplayName");
            }
        }

        public string ComputerName
        {
            get
            {
                // ComputerName is read from the Machine property.
                return GetStringProperty("Machine");
            }
        }

        public string ServiceStatus
        {
            get
            {
                string serviceStatus = GetStringProperty("State");
                SERVICE_STATUS_PROCESS serviceStatusEnum;
                // Enum.TryParse accepts a member name or any numeric string, even one that matches
                // no defined member. Null or unparsable text is returned unchanged.
                if (Enum.TryParse(serviceStatus, out serviceStatusEnum))
                    return serviceStatusEnum.Description();
                return serviceStatus;
            }
        }

        public string ServiceStartupType
        {
            get
            {
                string serviceStartupType = GetStringProperty("StartupType");
                SERVICE_STRARTUP_TYPE serviceStartupTypeEnum;
                if(Enum.TryParse(serviceStartupType, out serviceStartupTypeEnum))
                    return serviceStartupTypeEnum.Description();
                return serviceStartupType;
            }
        }
    }
}
