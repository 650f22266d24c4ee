/*
 * Loads an assembly stored as a manifest resource of the executing assembly and serves resource
 * lookups from it. The static constructor registers both resolve handlers and then calls
 * Assembly.Load with the name from GetResourceName. When the runtime cannot find that name on its
 * own, it raises OnAssemblyResolve. That handler reads the resource of the same name, passes the
 * stream through an external routine and loads the returned bytes. OnResourceResolve then answers
 * requests for any resource the loaded assembly contains; Initialize is empty, so calling it only
 * makes the static constructor run.
 */
using System;
using System.IO;
using System.Reflection;


namespace A
{
    /// <summary>
    /// The constructor ignores its string argument.
    /// </summary>
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }

    internal class EmbeddedAssemblyLoader
    {
        /// <summary>
        /// Set once in the static constructor and read by OnResourceResolve; it stays null only if
        /// the load fails.
        /// </summary>
        private static readonly Assembly _embeddedAssembly;

        static EmbeddedAssemblyLoader()
        {
            // dinamic decryptor attached
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
            // Both handlers must be registered before the Load below, or that request could not be
            // served.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(assembly);
            _embeddedAssembly = Assembly.Load(resourceName);
        }
        public EmbeddedAssemblyLoader()
        {
        }
        internal static void Initialize()
        {
        }
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(assembly);
            // Compares by prefix because args.Name can carry version and culture after the simple
            // name.
            if (args.Name.StartsWith(resourceName))
            {
                Stream manifestResourceStream = assembly.GetManifestResourceStream(resourceName);
                byte[] array = c27cdfad3d905190a52a9067177acf97d.c8841f471214bc20e39b2a41611001870(97L, manifestResourceStream);
                return Assembly.Load(array);
            }
            // Null tells the runtime this handler cannot supply the requested assembly.
            return null;
        }
        private static string GetResourceName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int num = fullName.IndexOf(',');
            if (num >= 0)
            {
                fullName = fullName.Substring(0, num);
            }
            return fullName + "&&";
        }
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            if (_embeddedAssembly != null)
            {
                string[] resourceNames = _embeddedAssembly.GetManifestResourceNames();
                for (int i = 0; i < resourceNames.Length; i++)
                {
                    if (resourceNames[i] == args.Name)
                    {

                        return _embeddedAssembly;
                    }
                }
                return null;
            }
            // Reached only when _embeddedAssembly is null, so this returns null.
            return _embeddedAssembly;
        }
    }
}
