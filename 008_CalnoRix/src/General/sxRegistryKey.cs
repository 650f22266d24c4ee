using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace CalnoRix.General
{
    /// <summary>
    /// This class contains methods to work against the Windows registry.
    /// </summary>
    public class sxRegistryKey
    {
        #region Private Fields
        /// <summary>
        /// Holds the registry key that this class represents.
        /// </summary>
        private RegistryKey _oRegKey;

        /// <summary>
        /// Holds the last error that occured.
        /// </summary>
        private string _sLastError;

        /// <summary>
        /// Holds and history of errors that occurred.
        /// </summary>
        private List<string> _oErrorHist;
        #endregion Private Fields

        #region Constructors
        public sxRegistryKey(RegistryKey oRegistryKey)
        {
            //Initialize public fields.
            _oRegKey = oRegistryKey;
            _oErrorHist = new List<string>();
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the history of what errors have occurred while using this object.
        /// </summary>
        public string sErrorHistory
        {
            // Joins the history in order with newlines and appends the pending last error. Returns
            // null when both are empty.
            get
            {
                string sOutput = null;
                foreach (string sError in _oErrorHist)
                {
                    if ( sOutput == null )
                        sOutput = sError;
                    else
                        sOutput += "\n" + sError;
                }

                // If the history is empty, this result starts with "\n" because concatenating to a
                // null string yields an empty string first.
                if (_sLastError != null)
                    sOutput += "\n" + _sLastError;

                return sOutput;
            }
        }

        /// <summary>
        /// Gets the last error that has occurred.
        /// </summary>
        public string sLastError
        {
            get { return _sLastError; }
        }

        public RegistryKey oRegKey
        {
            get { return _oRegKey; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Determines whether or not a registry key has a particular value.
        /// </summary>
        /// <param name="oKey">The key to search.</param>
        /// <param name="sValueName">The value to search for.</param>
        /// <returns>Returns true if the value for the specified key exists -- otherwise, false.</returns>
        public static bool ValueExists(RegistryKey oKey, string sValueName)
        {
            // Static variant: any failure to enumerate names, including a null key, returns false
            // instead of throwing.
            string[] sRegValues = null;

            try
            {
                sRegValues = oKey.GetValueNames();
            }
            catch ( Exception )
            {
                return false;
            }

            foreach (string sRegValue in sRegValues)
            {
                // Names are compared case-insensitively by lowering both. A null sValueName throws
                // here and is not caught.
                if (sRegValue.ToLower() == sValueName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the value of a registry key, or returns a specified default value if it does not exist in the registry key.
        /// </summary>
        /// <param name="oRegKey">The registry key.</param>
        /// <param name="sValueName">The name of the value to find.</param>
        /// <param name="oDefault">The default value.</param>
        /// <param name="RegValKind">If the specified default value isn't found in the registry key, create it with this registry value kind.</param>
        /// <returns>Returns the found value in the registry key, or the default value if the value could not be found.</returns>
        public static object GetRegValueWithDefault(RegistryKey oRegKey, string sValueName, object oDefault, RegistryValueKind RegValKind)
        {
            // A missing value is written back with oDefault, so a read can create registry data.
            // Any failure, such as a read-only key, returns the default without reporting it.
            try
            {
                object oRegValue = null;
                oRegValue = oRegKey.GetValue(sValueName, null);

                if (oRegValue == null)
                {
                    //It doesn't exist, so set a default value and return it.
                    oRegKey.SetValue(sValueName, oDefault, RegValKind);
                    return oDefault;
                }
                else
                    return oRegValue;
            }
            catch (Exception)
            {
                return oDefault;
            }
        }

        /// <summary>
        /// Copies the data from one registry key to another.
        /// </summary>
        /// <param name="oSource">The source registry key to copy from.</param>
        /// <param name="oTarget">The target registry key to copy to.</param>
        /// <param name="bOverrideTarget">Determines if the target registry key should be cleared before performing the copy, such that the target registry key data is consistent with the source.</param>
        public static void CopyRegisryKey(RegistryKey oSource, RegistryKey oTarget, bool bOverrideTarget)
        {
            try
            {
                // Clearing happens before copying, so if the copy fails partway, the target is
                // left emptied and only partly filled.
                if (bOverrideTarget)
                {
                    //Clears out the target registry key.
                    foreach (string sTargetValueName in oTarget.GetValueNames())
                    {
                        oTarget.DeleteValue(sTargetValueName);
                    }

                    foreach (string sTargetSubKeyName in oTarget.GetSubKeyNames())
                    {
                        oTarget.DeleteSubKeyTree(sTargetSubKeyName);
                    }
                }

                //Recursively copy the values and subkeys from the source to the target.
                CopyRegistryValuesManual(oSource, oTarget);
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Recursively copies the values and subkeys from a source registry key to a target registry key.
        /// </summary>
        /// <param name="oSource">The registry source key to copy from.</param>
        /// <param name="oTarget">The registry target key to copy to.</param>
        private static void CopyRegistryValuesManual(RegistryKey oSource, RegistryKey oTarget)
        {
            try
            {
                foreach (string sValueName in oSource.GetValueNames())
                {
                    object oValue = oSource.GetValue(sValueName);
                    RegistryValueKind rvk = oSource.GetValueKind(sValueName);

                    oTarget.SetValue(sValueName, oValue, rvk);
                }

                // Each sub key is opened read-only and created or opened on the target, then
                // copied depth-first. The opened keys are not disposed here.
                foreach (string sSubKeyName in oSource.GetSubKeyNames())
                {
                    // OpenSubKey returns null if the sub key cannot be opened; the recursive call
                    // then fails on the null source.
                    RegistryKey oSourceSubKey = oSource.OpenSubKey(sSubKeyName);
                    RegistryKey oTargetSubKey = oTarget.CreateSubKey(sSubKeyName);

                    CopyRegistryValuesManual(oSourceSubKey, oTargetSubKey);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Determines whether or not a registry key has a particular value.
        /// </summary>
        /// <param name="sValueName">The value to search for.</param>
        /// <returns>Returns true if the value for the specified key exists -- otherwise, false.</returns>
        public bool ValueExists(string sValueName)
        {
            //Prevents attempts to perform operations on registry keys that are null.
            if (!ErrCheck())
                return false;

            string[] sRegValues = null;

            // The failure is recorded in _sLastError, and the next ErrCheck moves it into the
            // history.
            try
            {
                sRegValues = _oRegKey.GetValueNames();
            }
            catch (Exception ex)
            {
                _sLastError = "Error Enumarating Value Names: " + ex.Message;
                return false;
            }


            foreach (string sRegValue in sRegValues)
            {
                if (sRegValue.ToLower() == sValueName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the value of a registry key, or returns a specified default value if it does not exist in the registry key.
        /// </summary>
        /// <param name="sValueName">The name of the value to find.</param>
        /// <param name="oDefault">The default value.</param>
        /// <param name="RegValKind">If the specified default value isn't found in the registry key, create it with this registry value kind.</param>
        /// <returns>Returns the found value in the registry key, or the default value if the value could not be found.</returns>
        public object GetRegValueWithDefault(string sValueName, object oDefault, RegistryValueKind RegValKind)
        {
            //Prevents attempts to perform operations on registry keys that are null.
            if (!ErrCheck())
                return oDefault;

            try
            {
                object oRegValue = null;
                oRegValue = _oRegKey.GetValue(sValueName, null);

                // Unlike the static variant, a null default is never written, so a missing value
                // returns null.
                if (oRegValue == null && oDefault != null)
                {
                    //It doesn't exist, so set a default value and return it.
                    _oRegKey.SetValue(sValueName, oDefault, RegValKind);
                    return oDefault;
                }
                else
                    return oRegValue;
            }
            catch (Exception ex)
            {
                _sLastError = "Error occurred While Accessing Registry Key: " + ex.Message;
                return oDefault;
            }
        }

        /// <summary>
        /// Copies the data from the class's registry key to another.
        /// </summary>
        /// <param name="oTarget">The target registry key to copy to.</param>
        /// <param name="bOverrideTarget">Determines if the target registry key should be cleared before performing the copy, such that the target registry key data is consistent with the source.</param>
        public void CopyTo(RegistryKey oTarget, bool bOverrideTarget)
        {
            //Prevents attempts to perform operations on registry keys that are null.
            if (!ErrCheck())
                return;

            // Failures are recorded rather than thrown, so callers must check sLastError. The
            // target may already have been cleared when this happens.
            try
            {
                if (bOverrideTarget)
                {
                    //Clears out the target registry key.
                    foreach (string sTargetValueName in oTarget.GetValueNames())
                    {
                        oTarget.DeleteValue(sTargetValueName);
                    }

                    foreach (string sTargetSubKeyName in oTarget.GetSubKeyNames())
                    {
                        oTarget.DeleteSubKeyTree(sTargetSubKeyName);
                    }
                }

                //Recursively copy the values and subkeys from the source to the target.
                CopyRegistryValuesManual(_oRegKey, oTarget);
            }
            catch (Exception ex)
            {
                _sLastError = "Error While Copping Registry Key: " + ex.Message;
            }
        }

        /// <summary>
        /// Clears the class's error history.
        /// </summary>
        public void ClearErrorHistory()
        {
            // Only the history is cleared; a pending _sLastError still appears in sErrorHistory.
            _oErrorHist.Clear();
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Checks for errors that occurred, primarily that the class's registry key object is not null. If so, adds the last error to the error history.
        /// </summary>
        /// <returns>Returns false if it encountered any errors -- otherwise, returns true.</returns>
        private bool ErrCheck()
        {
            if (_sLastError != null)
                _oErrorHist.Add(_sLastError);

            _sLastError = null;

            // A null key is recorded as the new last error every time, so repeated calls add one
            // history entry per call.
            if (_oRegKey == null)
            {
                _sLastError = "Cannot Access Registry. Recived Registry Key Is Null.";
                return false;
            }

            return true;
        }
        #endregion Private Methods
    }
}
