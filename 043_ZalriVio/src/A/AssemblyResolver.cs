using System;

namespace A
{
    /// <summary>
    /// Catches .NET Assembly events like AssemblyResolve during the initialization of the application domain.
    /// </summary>
    class AssemblyResolver
    {
        private static readonly System.Reflection.Assembly preloadedAssembly;

        static AssemblyResolver()
        {
            System.AppDomain.CurrentDomain.ResourceResolve += new System.ResolveEventHandler(OnResourceResolve);
            System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(OnAssemblyResolve);

            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);
            preloadedAssembly = System.Reflection.Assembly.Load(resourceName);
        }
        public AssemblyResolver()
        { }

        internal static void Initialize()
        {
            // Dummy method for force to call static constructor
        }

        private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args)
        {
            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);
            if (args.Name.StartsWith(resourceName))
            {
                var resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                var assemblyBytes = ResourceLoader.LoadWithFallback(97, resourceStream);
                return System.Reflection.Assembly.Load(assemblyBytes);
            }
            else
                return null;
        }

        private static string GetResourceName(System.Reflection.Assembly assembly)
        {
            string name = assembly.FullName;
            int pos = name.IndexOf(',');
            if (pos >= 0) name = name.Substring(0, pos);
            name += "&&";
            return name;
        }

        private static System.Reflection.Assembly OnResourceResolve(object sender, System.ResolveEventArgs args)
        {
            var assembly = preloadedAssembly;
            if (assembly != null)
            {
                foreach(var resourceName in assembly.GetManifestResourceNames())
                {
                    if (resourceName == args.Name) return assembly;
                }
                return null;
            }
            else
                return assembly;
        }
    }
}
