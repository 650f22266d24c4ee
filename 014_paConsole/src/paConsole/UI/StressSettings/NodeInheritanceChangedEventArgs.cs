using System;

namespace paConsole.UI.StressSettings
{
    /// <summary>
    /// Carries whether the node's settings are inherited; each panel that is told may clear it.
    /// </summary>
    public class NodeInheritanceChangedEventArgs : EventArgs
    {
        public NodeInheritanceChangedEventArgs(bool inherited)
        {
            Inherited = inherited;
        }

        public bool Inherited { get; set; }
    }
}
