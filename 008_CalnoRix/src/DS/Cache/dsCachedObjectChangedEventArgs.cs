/*
 * Carries a property-change notification together with the cached object that owns the property.
 * The first constructor wraps the property's own arguments, and the second copies another
 * instance's property, operation, old and new values and owner.
 */
namespace CalnoRix.DS.Cache
{
    public class dsCachedObjectChangedEventArgs: dsCachedPropertyChangedEventArgs
    {
        private dsCachedObject _oCachedObject;

        public dsCachedObjectChangedEventArgs(dsCachedObject oCachedObject, dsCachedPropertyChangedEventArgs oPropEA)
            : base(oPropEA)
        {
            _oCachedObject = oCachedObject;
        }

        public dsCachedObjectChangedEventArgs(dsCachedObjectChangedEventArgs oCachedObjectEA)
            : base(oCachedObjectEA.oProperty, oCachedObjectEA.eOperation, oCachedObjectEA.lstOldValue, oCachedObjectEA.lstNewValue)
        {
            _oCachedObject = oCachedObjectEA._oCachedObject;
        }

        public dsCachedObject oCachedObject { get { return _oCachedObject; } }
    }
}
