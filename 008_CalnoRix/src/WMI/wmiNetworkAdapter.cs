/*
 * Wraps one WMI network adapter object, exposing its properties as text or nullable numbers and
 * invoking its Enable and Disable methods. Every property read goes through SafeGetProperty, which
 * turns a null value into an empty string and wraps any failure in an exception naming the
 * property and the adapter. The numeric helpers build on it: empty text becomes null, and text
 * that will not parse is rejected. Errors identify the adapter through ToString, which reports its
 * Name. Configuration runs a new Win32_NetworkAdapterConfiguration query each time it is read.
 */
using System;
using System.Management;

namespace CalnoRix.WMI
{
    public class wmiNetworkAdapter
    {
        /// <summary>
        /// Every property reads from this one instance and both methods invoke on it; nothing is
        /// cached, so each access indexes it again.
        /// </summary>
        private ManagementObject oWmiMO;

        public wmiNetworkAdapter(ManagementObject wmiMO)
        {
            oWmiMO = wmiMO;
        }

        public override string ToString()
        {
            // Will be mainly used for error messages, this way the user will not
            // be stuck trying to guess what link the error is refering to.
            return Name ?? base.ToString();
        }
        #region Methods

        /// <summary>
        /// Calls the WMI Enable method with no arguments and ignores its return value; any
        /// exception is rewrapped with the adapter's name.
        /// </summary>
        public void Enable()
        {
            try
            {
                oWmiMO.InvokeMethod("Enable", null);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while invoking method 'Enable' on '" + ToString() + "'.", ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as Enable, for the WMI Disable method.
        /// </summary>
        public void Disable()
        {
            try
            {
                object o = oWmiMO.InvokeMethod("Disable", null);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while invoking method 'Disable' on '" + ToString() + "'.", ex);
            }
        }
        #endregion

        #region WMI Properties

        public string DisplayName
        {
            // Reads NetConnectionID, not Name, so it can differ from the Name property.
            get { return SafeGetProperty<string>("NetConnectionID"); }
        }

        public string Name
        {
            get { return SafeGetProperty<string>("Name"); }
        }

        public string AdapterType
        {
            get { return SafeGetProperty<string>("AdapterType"); }
        }

        public int? AdapterTypeID
        {
            // Returns null when WMI has no value, and throws if the text is not a valid Int32.
            get { return SafeGetPropertyInt32Nullable("AdapterTypeId"); }
        }

        public string ConnectionStatus
        {
            get 
            {
                ushort? status = SafeGetPropertyUInt16Nullable("NetConnectionStatus");
                // A missing status yields null here, where the plain string properties would yield
                // an empty string.
                if (!status.HasValue)
                    return null;

                return wmiHelperFunctions.ResolveNetConnectionStatus(status.Value);
            }
        }

        public string Description
        {
            get { return SafeGetProperty<string>("Description"); }
        }

        public string DeviceID
        {
            get { return SafeGetProperty<string>("DeviceID"); }
        }

        public string MACAddress
        {
            get { return SafeGetProperty<string>("MACAddress"); }
        }

        public string Manufacturer
        {
            get { return SafeGetProperty<string>("Manufacturer"); }
        }

        public wmiNetworkAdapterConfiguration Configuration
        {
            get 
            { 
                // Each read runs a new query that matches index against this adapter's DeviceID,
                // so a caller that needs several values should keep the returned object.
                return new wmiNetworkAdapterConfiguration(wmiHelperFunctions.GetManagementObjectCollection(".", "Win32_NetworkAdapterConfiguration", "index = '" + DeviceID.ToString() + "'")); 
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the value's ToString text, or an empty string when WMI holds null, so callers
        /// see missing and empty values alike. Any failure, such as an unknown property name, is
        /// wrapped together with the property name and the adapter.
        /// </summary>
        private string SafeGetProperty<T>(string sPropertyName)
        {
            try
            {
                object o = oWmiMO[sPropertyName];
                if (o != null)
                    return o.ToString();
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                throw new Exception("An error has occurred while trying to retrieve property '" + sPropertyName + "' for '" + ToString() + "'.", ex);
            }
        }

        /// <summary>
        /// Empty text, which is how SafeGetProperty reports null, becomes null. Otherwise the text
        /// must parse as UInt16: "2" gives 2, while "-1" or "70000" throw. That throw and any read
        /// failure are both rewrapped below, so the outer message names the property and adapter.
        /// </summary>
        private ushort? SafeGetPropertyUInt16Nullable(string sPropertyName)
        {
            try
            {
                string sValue = SafeGetProperty<string>(sPropertyName);
                if (string.IsNullOrEmpty(sValue))
                    return null;

                ushort iValue;
                if (ushort.TryParse(sValue, out iValue))
                    return iValue;
                else
                    throw new Exception("Unable to parse returned value '" + sValue + "'");
            }
            catch (Exception ex)
            {
                throw new Exception("An error has occurred while trying to retrieve UINT16 Property '" + sPropertyName + "' from '" + ToString() + "'.", ex);
            }
        }

        /// <summary>
        /// Works like the UInt16 helper but parses as Int32: "0" gives 0, while "3.5" throws.
        /// </summary>
        private int? SafeGetPropertyInt32Nullable(string sPropertyName)
        {
            try
            {
                string sValue = SafeGetProperty<string>(sPropertyName);
                if (string.IsNullOrEmpty(sValue))
                    return null;

                int iValue;
                if (int.TryParse(sValue, out iValue))
                    return iValue;
                else
                    throw new Exception("Unable to parse returned value '" + sValue + "'");
            }
            catch (Exception ex)
            {
                throw new Exception("An error has occurred while trying to retrieve Int Property '" + sPropertyName + "' from '" + ToString() + "'.", ex);
            }
        }
        #endregion
    }
}
