using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CalnoRix.Services
{
    /// <summary>
    /// The program's one place to register and find services, over the container given to
    /// Create. It also lets listeners trust a server certificate that failed validation.
    /// </summary>
    public static class ServiceDirector
    {
        private static readonly object s_Lock = new object();
        private static IServiceDirector s_Director;
        private static readonly List<object> s_Closing = new List<object>();

        static ServiceDirector()
        {
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }

        /// <summary>
        /// Raised for a server certificate that failed validation, with the request as sender;
        /// the connection goes on only when a handler approves it.
        /// </summary>
        public static event EventHandler<CertificateValidationErrorEventArgs> CertificateValidationError;

        public static void Create(IServiceDirector director)
        {
            lock (s_Lock)
                s_Director = director;
        }

        public static IServiceDirector GetServiceDirector()
        {
            IServiceDirector director = s_Director;
            if (director == null)
                throw new InvalidOperationException("No service director was created.");
            return director;
        }

        public static T GetService<T>()
        {
            return (T)GetServiceDirector().GetService(typeof(T));
        }

        public static T GetService<T>(string containerName)
        {
            return (T)GetServiceDirector().GetService(typeof(T), containerName);
        }

        public static object GetService(Type serviceType, string containerName = null)
        {
            return GetServiceDirector().GetService(serviceType, containerName);
        }

        /// <summary>
        /// The service, or the type's default when none is registered.
        /// </summary>
        public static T TryGetService<T>(string containerName = null)
        {
            IServiceDirector director = s_Director;
            if (director == null)
                return default(T);
            try
            {
                return (T)director.GetService(typeof(T), containerName);
            }
            catch (ArgumentException)
            {
                return default(T);
            }
        }

        public static T GetServicebyName<T>(string name)
        {
            return GetServiceDirector().GetService<T>(name);
        }

        public static List<T> GetAllServices<T>()
        {
            return new List<T>(GetServiceDirector().GetAllServices<T>());
        }

        public static void SetService<T>(T instance)
        {
            GetServiceDirector().SetService(typeof(T), instance, null);
        }

        public static void SetService(Type serviceType, object instance, string containerName = null)
        {
            GetServiceDirector().SetService(serviceType, instance, containerName);
        }

        public static void SetService<TService>(Func<TService> func, bool singleton = true, string containerName = null) where TService : class
        {
            GetServiceDirector().SetService(func, singleton, containerName);
        }

        public static void SetService<TService>(Func<TService> creationFunc, string name, bool issingletone) where TService : class
        {
            GetServiceDirector().SetService(creationFunc, name, issingletone);
        }

        public static void SetService<TService, TImplementaion>(bool singleton = true, string containerName = null)
            where TService : class
            where TImplementaion : TService
        {
            GetServiceDirector().SetService<TService, TImplementaion>(singleton, containerName);
        }

        public static void SetService<TService1, TService2, TImplementaion>(bool singleton = true, string containerName = null)
            where TService1 : class
            where TService2 : class
            where TImplementaion : TService1, TService2
        {
            GetServiceDirector().SetService<TService1, TService2, TImplementaion>(singleton, containerName);
        }

        /// <summary>
        /// Keeps an object to be disposed (when it is IDisposable) by the next Clear of the main
        /// container.
        /// </summary>
        public static void RegisterInClosing(object item)
        {
            lock (s_Closing)
                s_Closing.Add(item);
        }

        /// <summary>
        /// Disposes the container's services and the container. Clearing the main container also
        /// disposes what RegisterInClosing kept and drops the director.
        /// </summary>
        public static void Clear(string containerName = null)
        {
            IServiceDirector director = s_Director;
            if (director != null)
                director.Clear(containerName);
            if (containerName != null)
                return;

            List<object> closing;
            lock (s_Closing)
            {
                closing = new List<object>(s_Closing);
                s_Closing.Clear();
            }
            foreach (IDisposable item in closing.FindAll(o => o is IDisposable))
                item.Dispose();
            lock (s_Lock)
            {
                if (s_Director == director)
                    s_Director = null;
            }
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            EventHandler<CertificateValidationErrorEventArgs> handler = CertificateValidationError;
            if (handler == null)
                return false;
            CertificateValidationErrorEventArgs args = new CertificateValidationErrorEventArgs(certificate, chain, sslPolicyErrors);
            handler(sender, args);
            return args.Approve;
        }
    }
}
