/*
 * Carries the details of a change to a cached directory property to event handlers: the property,
 * the kind of operation, and its values before and after. All four fields are set only in the
 * constructors and exposed through read-only getters.
 */
using System;
using System.Collections.ObjectModel;

namespace CalnoRix.DS.Cache
{
    public class dsCachedPropertyChangedEventArgs : EventArgs
    {
        private dsCachedProperty _oProperty;
        private e_PropertyOperation _eOperation;
        private ReadOnlyCollection<string> _lstOldValue;
        private ReadOnlyCollection<string> _lstNewValue;

        /// <summary>
        /// Copies the four field references from another instance, so both share the same property
        /// object and value collections rather than copies of them.
        /// </summary>
        public dsCachedPropertyChangedEventArgs(dsCachedPropertyChangedEventArgs oPropertyEA)
        {
            _eOperation = oPropertyEA._eOperation;
            _lstNewValue = oPropertyEA._lstNewValue;
            _lstOldValue = oPropertyEA._lstOldValue;
            _oProperty = oPropertyEA._oProperty;
        }

        /// <summary>
        /// Arguments are stored as passed, with no null checks, so a getter returns null for any
        /// value the caller left null.
        /// </summary>
        public dsCachedPropertyChangedEventArgs(dsCachedProperty oProperty,e_PropertyOperation eOperation,
            ReadOnlyCollection<string> lstOldValue,ReadOnlyCollection<string> lstNewValue)
        {
            _oProperty = oProperty;
            _eOperation = eOperation;
            _lstOldValue = lstOldValue;
            _lstNewValue = lstNewValue;
        }

        public dsCachedProperty oProperty
        {
            get
            {
                return _oProperty;
            }
        }

        public e_PropertyOperation eOperation
        {
            get
            {
                return _eOperation;
            }
        }

        public ReadOnlyCollection<string> lstOldValue
        {
            get
            {
                return _lstOldValue;
            }
        }

        public ReadOnlyCollection<string> lstNewValue
        {
            get
            {
                return _lstNewValue;
            }
        }
    }
}
