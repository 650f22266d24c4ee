using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalnoRix.DS.Cache
{
    /// <summary>
    /// What was done to a cached attribute's values.
    /// </summary>
    public enum e_PropertyOperation
    {
        Add,
        Remove,
        Replace,
        Clear
    }

    internal delegate void dsCachedPropertyChangedHandler(dsCachedPropertyChangedEventArgs Args);

    /// <summary>
    /// One attribute of a cached directory object: its lower-cased name, its values as the
    /// directory gave them and as text, and whether it is the object's index. A virtual property
    /// has no attribute in the directory (a generated key) and is never written back.
    /// </summary>
    public class dsCachedProperty : IDisposable
    {
        private readonly dsCachedObject _oOwner;
        private readonly string _sName;
        private readonly bool _bIndex;
        private readonly List<object> _lstOriginalValues = new List<object>();
        private List<object> _lstRawValues;

        internal event dsCachedPropertyChangedHandler PropertyChanged;

        internal dsCachedProperty(dsCachedObject oOwner, string sName, IEnumerable oValues)
            : this(oOwner, sName, oValues, false)
        {
        }

        internal dsCachedProperty(dsCachedObject oOwner, string sName, IEnumerable oValues, bool bIndex)
        {
            _oOwner = oOwner;
            _sName = sName;
            _bIndex = bIndex;
            if (oValues != null)
            {
                foreach (object oValue in oValues)
                {
                    _lstOriginalValues.Add(oValue);
                }
            }
            _lstRawValues = new List<object>(_lstOriginalValues);
        }

        public string sName { get { return _sName; } }

        public bool bVirtual { get; set; }

        /// <summary>
        /// True once the values differ from those read from the directory.
        /// </summary>
        public bool bHasChanged
        {
            get
            {
                if (_lstRawValues.Count != _lstOriginalValues.Count)
                    return true;
                for (int i = 0; i < _lstRawValues.Count; i++)
                {
                    if (!Equals(_lstRawValues[i], _lstOriginalValues[i]))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The values as text, in the directory's order.
        /// </summary>
        public ReadOnlyCollection<string> lstValues
        {
            get { return ToStrings(_lstRawValues); }
        }

        /// <summary>
        /// The values as the directory gave them, for writing back.
        /// </summary>
        public object[] arrValues
        {
            get { return _lstRawValues.ToArray(); }
        }

        /// <summary>
        /// The values as text joined by line breaks; a single value as it is.
        /// </summary>
        public string GetValueAsString()
        {
            return string.Join("\n", lstValues);
        }

        /// <summary>
        /// Puts back the values read from the directory and tells the owner, as any change does.
        /// </summary>
        public void Revert()
        {
            if (!bHasChanged)
                return;

            ReadOnlyCollection<string> lstOld = lstValues;
            _lstRawValues = new List<object>(_lstOriginalValues);
            if (_bIndex && _oOwner != null)
                _oOwner.SetIndexValue(this);
            if (PropertyChanged != null)
                PropertyChanged(new dsCachedPropertyChangedEventArgs(this, e_PropertyOperation.Replace, lstOld, lstValues));
        }

        public void Dispose()
        {
            PropertyChanged = null;
            _lstRawValues.Clear();
            _lstOriginalValues.Clear();
        }

        private static ReadOnlyCollection<string> ToStrings(List<object> lstValues)
        {
            List<string> lstStrings = new List<string>(lstValues.Count);
            foreach (object oValue in lstValues)
            {
                lstStrings.Add(Convert.ToString(oValue));
            }
            return lstStrings.AsReadOnly();
        }
    }
}
