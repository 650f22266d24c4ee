/*
 * A type-keyed service registry: get or try-get one instance, register or add instances, or get
 * all instances of a type.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IServiceDirector
    {
        T GetService<T>();

        bool TryGetService<T>(out T service);

        void RegisterService<T>(T instance);

        void AddService<T>(T instance);

        T[] GetServices<T>();
    }
}
