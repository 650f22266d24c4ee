/*
 * Wraps Castle Windsor behind IServiceDirector and IServiceProvider. The constructor builds a main
 * container and one child container named "engine". Methods that take a containerName pick between
 * these, with null meaning the main container. The SetService overloads register components by
 * instance, by factory delegate or by implementation type, and most default to singleton. The
 * lookup methods resolve components and turn any failure into an ArgumentException. Clear disposes
 * every disposable component of one container and then the container itself, so that container
 * cannot be used afterwards.
 */
using System;
using Castle.Windsor;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.MicroKernel;
using CalnoRix.Services;
using Castle.Windsor.Installer;
using System.Reflection;
using log4net;
using System.Linq;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client
{
    public class CastleServiceDirector : IServiceDirector, IServiceProvider
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        private WindsorContainer m_mainContainer;
        private WindsorContainer m_childContainer;

        public CastleServiceDirector()
        {
            m_mainContainer = new WindsorContainer();
            // The child's parent is the main container, so resolving from the child can fall back
            // to components registered in main, but main does not see components registered only
            // in the child.
            m_childContainer = new WindsorContainer("engine", new DefaultKernel(), new DefaultComponentInstaller())
                {
                    Parent = m_mainContainer
                };
            m_mainContainer.AddChildContainer(m_childContainer);
            // The collection sub-resolver lets constructors take arrays or collections of a
            // service, filled with every registered component of that service. Its second argument
            // disallows empty collections. It is added only to the main kernel.
            m_mainContainer.Kernel.Resolver.AddSubResolver(new CollectionResolver(m_mainContainer.Kernel, false));
        }

        /// <summary>
        /// Only Clear takes this lock, so registrations and lookups are not serialized against each
        /// other or against Clear.
        /// </summary>
        private object locker = new object();
        
        #region IServiceDirector members
        public void Clear(string containerName = null)
        {
            lock (locker)
            {
                // A null name disposes the main container, which also holds the child.
                var container = GetContainer(containerName);
                //custom dispose all instances supporting dispose
                foreach (IHandler handler in container.Kernel.GetAssignableHandlers(typeof(object)))
                {
                    // A failure for one component is swallowed so that the remaining handlers are
                    // still visited and disposed.
                    try
                    {
                        // Each component is resolved through its first service type only. If it
                        // has no service type, Resolve receives null, throws, and that component
                        // is skipped.
                        var serviceType = handler.ComponentModel.Services.FirstOrDefault();
                        var instance = container.Resolve(serviceType);
                        if(instance is IDisposable)
                            ((IDisposable) instance).Dispose();
                    }
                    catch
                    {
                        continue;
                    }
                }
                //dispose container
                container.Dispose();
            }
        }
        /// <summary>
        /// Any failure becomes an ArgumentException, including an unknown container name. The
        /// original exception is not attached as the inner exception.
        /// </summary>
        public object GetService(Type serviceType, string containerName = null)
        {
            try
            {
                return GetContainer(containerName).Resolve(serviceType);
            }
            catch
            {
                throw new ArgumentException(string.Format("service {0} was not found in container", serviceType));
            }
        }
        /// <summary>
        /// The IServiceProvider form always resolves from the main container, so services
        /// registered only in the child are not found here.
        /// </summary>
        public object GetService(Type serviceType)
        {
            try
            {
                return m_mainContainer.Resolve(serviceType);
            }
            catch
            {
                throw new ArgumentException(string.Format("service {0} was not found in container", serviceType));
            }
        }
        /// <summary>
        /// Looks up a component by its registered name in the main container only. This pairs with
        /// the named SetService overloads and SetServiceByName.
        /// </summary>
        public T GetService<T>(string name)
        {
            try 
	        {	        
                return m_mainContainer.Resolve<T>(name);
	        }
	        catch
	        {
                throw new ArgumentException("service by name: " + name + " was not found in container");
	        }
        }
        public T[] GetAllServices<T>()
        {
            try
            {
                return m_mainContainer.ResolveAll<T>();
            }
            catch
            {
                throw new ArgumentException("There's no registered services by type " + typeof(T).Name);
            }
        }
        /// <summary>
        /// The component name is the service type's full name. A second instance registered for the
        /// same type in the same container reuses that name, and Windsor rejects duplicate
        /// component names.
        /// </summary>
        public void SetService(Type serviceType, object instance, string containerName = null)
        {
            var container = GetContainer(containerName).Register(
                Component.For(serviceType).Instance(instance).Named(serviceType.ToString()));
        }
        /// <summary>
        /// With managedExternally false, the container owns the instances the factory creates. When
        /// singleton is false, the delegate runs on every resolve.
        /// </summary>
        public void SetService<TService>(Func<TService> func, bool singleton = true, string containerName = null) where TService : class
        {
            var container = GetContainer(containerName);
            if (singleton)
            {
                container.Register(Component.For<TService>()
                                            .UsingFactoryMethod(func, managedExternally: false)
                                            .LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For<TService>()
                                            .UsingFactoryMethod(func, managedExternally: false));
            }
        }
        /// <summary>
        /// The constructor adds only the child named "engine", so any other name refers to no
        /// container created in this class.
        /// </summary>
        private IWindsorContainer GetContainer(string containerName)
        {
            if (containerName == null)
            {
                return m_mainContainer;
            }
            else
            {
                return m_mainContainer.GetChildContainer(containerName);
            }
        }
        public void SetService<TService, TImplementaion>(bool singleton = true, string containerName = null)
            where TService : class
            where TImplementaion : TService
        {
            var container = GetContainer(containerName);
            if (singleton)
            {
                container.Register(Component.For<TService, TImplementaion>().LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For<TService, TImplementaion>());
            }
        }
        /// <summary>
        /// One component is exposed under both service types. As a singleton, resolving either type
        /// returns the same instance.
        /// </summary>
        public void SetService<TService1, TService2, TImplementaion>(bool singleton = true, string containerName = null)
            where TService1 : class
            where TService2 : class
            where TImplementaion : TService1, TService2
        {
            var container = GetContainer(containerName);
            if (singleton)
            {
                container.Register(Component.For<TService1, TService2>().ImplementedBy<TImplementaion>().LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For<TService1, TService2>().ImplementedBy<TImplementaion>());
            }
        }
        public void SetService<TService1, TService2, TService3, TImplementaion>(bool singleton = true, string containerName = null)
            where TService1 : class
            where TService2 : class
            where TService3 : class
            where TImplementaion : TService1, TService2, TService3
        {
            var container = GetContainer(containerName);
            if (singleton)
            {
                container.Register(Component.For<TService1, TService2, TService3>()
                                            .ImplementedBy<TImplementaion>()
                                            .LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For<TService1, TService2, TService3>().ImplementedBy<TImplementaion>());
            }
        }
        /// <summary>
        /// Naming the registration lets several implementations of one service type live side by
        /// side and be fetched by name through GetService&lt;T&gt;(name).
        /// </summary>
        public void SetService<TService, TImplementaion>(string name, bool singleton = true, string containerName = null)
            where TService : class
            where TImplementaion : TService
        {
            var container = GetContainer(containerName);
            if (singleton)
            {
                container.Register(Component.For<TService, TImplementaion>().Named(name).LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For<TService, TImplementaion>().Named(name));
            }
        }
        /// <summary>
        /// Unlike the other registration methods, this one always uses the main container.
        /// </summary>
        public void SetServiceByName(Type serviceType, object instance, string name, bool singleton)
        {
            var container = GetContainer(null);
            if (singleton)
            {
                container.Register(Component.For(serviceType)
                                        .Instance(instance)
                                        .Named(name)
                                        .LifestyleSingleton());
            }
            else
            {
                container.Register(Component.For(serviceType)
                                       .Instance(instance)
                                       .Named(name));
            }
        }
        /// <summary>
        /// Combines the factory registration above with a component name, in the chosen container.
        /// </summary>
        public void SetService<TService>(Func<TService> creationFunc, string name, bool issingletone, string container = null) where TService : class
        {
            IWindsorContainer windsorContainer = GetContainer(container);
            if (issingletone)
            {
                windsorContainer.Register(Component.For<TService>()
                                            .UsingFactoryMethod(creationFunc, managedExternally : false)
                                            .Named(name)
                                            .LifestyleSingleton());
            }
            else
            {
                windsorContainer.Register(Component.For<TService>()
                                            .UsingFactoryMethod(creationFunc, managedExternally: false)
                                            .Named(name));
            }
        }
        #endregion
    }
}
