/*
 * Declares a builder contract whose WithAll takes an object and returns a builder, with covariant
 * builder and contravariant object type parameters.
 */
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor.DataUnits
{
    public interface IInertObjectBuilder<out TBuilder, in TObj> : IKeyedDef
    {
        TBuilder WithAll(TObj obj);
    }
}
