using System.Collections.Generic;

namespace CalnoRix.Threading
{
    /// <summary>
    /// Makes named runspaces and keeps them until they are disposed, so that the program can
    /// dispose all of them when it ends.
    /// </summary>
    public static class RunspaceFactory
    {
        private static readonly RunspaceRepository s_Repository = new RunspaceRepository();

        public static IRunspaceRepository Repository
        {
            get { return s_Repository; }
        }

        public static T Create<T>(string name) where T : Runspace, new()
        {
            T runspace = new T();
            runspace.Name = name;
            s_Repository.Add(runspace);
            return runspace;
        }

        /// <summary>
        /// Disposes every runspace made here and not yet disposed.
        /// </summary>
        public static void DisposeRunspaces()
        {
            foreach (Runspace runspace in s_Repository.GetRunspaces())
                runspace.Dispose();
        }

        internal static void Add(Runspace runspace)
        {
            s_Repository.Add(runspace);
        }

        internal static void Forget(Runspace runspace)
        {
            s_Repository.Remove(runspace);
        }

        private class RunspaceRepository : IRunspaceRepository
        {
            private readonly List<Runspace> _runspaces = new List<Runspace>();

            public void Add(Runspace runspace)
            {
                lock (_runspaces)
                    _runspaces.Add(runspace);
            }

            public void Remove(Runspace runspace)
            {
                lock (_runspaces)
                    _runspaces.Remove(runspace);
            }

            public Runspace[] GetRunspaces()
            {
                lock (_runspaces)
                    return _runspaces.ToArray();
            }
        }
    }
}
