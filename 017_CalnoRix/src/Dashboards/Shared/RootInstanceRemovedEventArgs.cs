using System;

namespace Dashboards.Shared
{
    /// <summary>
    /// A root instance left its collection (its provider was removed).
    /// </summary>
    public class RootInstanceRemovedEventArgs : EventArgs
    {
        public RootInstanceRemovedEventArgs(RootInstance instance)
        {
            Instance = instance;
        }

        public RootInstance Instance { get; set; }
    }
}
