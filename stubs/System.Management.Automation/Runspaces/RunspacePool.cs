// Stands in for the runspace pool of System.Management.Automation.Runspaces: the pool a
// PowerShell runs its commands in, opened and closed by its owner; a script run in it goes to
// PowerShell.ScriptHost.
using System;

namespace System.Management.Automation
{
    using System.Management.Automation.Runspaces;

    public sealed class RunspacePoolStateInfo
    {
        internal RunspacePoolStateInfo(RunspacePoolState state)
        {
            State = state;
        }

        public RunspacePoolState State { get; }
    }
}

namespace System.Management.Automation.Runspaces
{
    using System.Management.Automation.Host;

    public enum RunspacePoolState
    {
        BeforeOpen = 0,
        Opening = 1,
        Opened = 2,
        Closed = 3,
        Closing = 4,
        Broken = 5,
    }

    public enum PSThreadOptions
    {
        Default = 0,
        UseNewThread = 1,
        ReuseThread = 2,
        UseCurrentThread = 3,
    }

    public sealed class RunspacePool : IDisposable
    {
        internal RunspacePool(InitialSessionState initialSessionState)
        {
            InitialSessionState = initialSessionState;
            RunspacePoolStateInfo = new RunspacePoolStateInfo(RunspacePoolState.BeforeOpen);
        }

        /// <summary>
        /// The commands that a PowerShell run in this pool finds.
        /// </summary>
        public InitialSessionState InitialSessionState { get; }

        public RunspacePoolStateInfo RunspacePoolStateInfo { get; private set; }

        public PSThreadOptions ThreadOptions { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Scripts run one at a time here, so any size of one or more is taken.
        /// </summary>
        public bool SetMaxRunspaces(int maxRunspaces)
        {
            return maxRunspaces >= 1;
        }

        public void Open()
        {
            if (RunspacePoolStateInfo.State != RunspacePoolState.BeforeOpen)
                throw new InvalidOperationException("The runspace pool is not in the BeforeOpen state.");
            RunspacePoolStateInfo = new RunspacePoolStateInfo(RunspacePoolState.Opened);
        }

        public void Close()
        {
            RunspacePoolStateInfo = new RunspacePoolStateInfo(RunspacePoolState.Closed);
        }

        public void Dispose()
        {
            Close();
            IsDisposed = true;
        }
    }

    public enum RunspaceState
    {
        BeforeOpen = 0,
        Opening = 1,
        Opened = 2,
        Closed = 3,
        Closing = 4,
        Broken = 5,
    }

    public sealed class RunspaceStateInfo
    {
        internal RunspaceStateInfo(RunspaceState state)
        {
            State = state;
        }

        public RunspaceState State { get; }
    }

    /// <summary>
    /// A runspace a PowerShell runs its commands in, with the commands of its session state.
    /// </summary>
    public sealed class Runspace : IDisposable
    {
        internal Runspace(InitialSessionState initialSessionState)
        {
            InitialSessionState = initialSessionState;
        }

        public InitialSessionState InitialSessionState { get; }

        public RunspaceStateInfo RunspaceStateInfo { get; private set; } = new RunspaceStateInfo(RunspaceState.BeforeOpen);

        public void Open()
        {
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Opened);
        }

        public void Close()
        {
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Closed);
        }

        public void Dispose()
        {
            Close();
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace(InitialSessionState.CreateDefault());
        }

        public static Runspace CreateRunspace(InitialSessionState initialSessionState)
        {
            return new Runspace(initialSessionState);
        }

        /// <summary>
        /// What the commands run here write goes to the stand-in's console host, not the host given.
        /// </summary>
        public static Runspace CreateRunspace(PSHost host, InitialSessionState initialSessionState)
        {
            return new Runspace(initialSessionState);
        }

        public static RunspacePool CreateRunspacePool(InitialSessionState initialSessionState)
        {
            return new RunspacePool(initialSessionState);
        }
    }
}
