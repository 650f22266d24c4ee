using System;

namespace CalnoRix.Services
{
    /// <summary>
    /// A container of the program's services: a main one and named child containers.
    /// A null container name means the main container.
    /// </summary>
    public interface IServiceDirector
    {
        void Clear(string containerName = null);

        object GetService(Type serviceType, string containerName = null);

        T GetService<T>(string name);

        T[] GetAllServices<T>();

        void SetService(Type serviceType, object instance, string containerName = null);

        void SetService<TService>(Func<TService> func, bool singleton = true, string containerName = null) where TService : class;

        void SetService<TService, TImplementaion>(bool singleton = true, string containerName = null)
            where TService : class
            where TImplementaion : TService;

        void SetService<TService1, TService2, TImplementaion>(bool singleton = true, string containerName = null)
            where TService1 : class
            where TService2 : class
            where TImplementaion : TService1, TService2;

        void SetService<TService1, TService2, TService3, TImplementaion>(bool singleton = true, string containerName = null)
            where TService1 : class
            where TService2 : class
            where TService3 : class
            where TImplementaion : TService1, TService2, TService3;

        void SetService<TService, TImplementaion>(string name, bool singleton = true, string containerName = null)
            where TService : class
            where TImplementaion : TService;

        void SetServiceByName(Type serviceType, object instance, string name, bool singleton);

        void SetService<TService>(Func<TService> creationFunc, string name, bool issingletone, string container = null) where TService : class;
    }
}
