using System;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Minimal PowerShell host without a user interface. Its main job is to record an exit request
    /// from a script so the caller can read it after the run.
    /// </summary>
    public class EmptyHost : PSHost
    {
        int exitCode;
        bool shouldExit;

        //The following additional fields are for capturing 
        //culture and ui culture information.
        CultureInfo originalCultureInfo =
            Thread.CurrentThread.CurrentCulture;

        CultureInfo originalUICultureInfo =
            Thread.CurrentThread.CurrentUICulture;

        public int ExitCode
        {
            get { return exitCode; }
            set { exitCode = value; }
        }

        public bool ShouldExit
        {
            get { return shouldExit; }
            set { shouldExit = value; }
        }

        private Guid myId = Guid.NewGuid();

        //The following part uses the .NET CultureInfo class
        //to implement the PSHost.CurrentCulture and 
        //PSHost.CurrentUICulture properties
        public override CultureInfo CurrentCulture
        {
            // Returns the culture captured when this host was constructed, so scripts see it even
            // if they later run on another thread.
            get { return this.originalCultureInfo; }
        }

        public override CultureInfo CurrentUICulture
        {
            get { return this.originalUICultureInfo; }
        }

        //return the GUID generated once as 
        //our identifier in this minimal host.
        public override Guid InstanceId
        {
            get
            {
                return this.myId;
            }
        }

        public override string Name
        {
            get
            {
                return "MySampleConsoleHostImplementation";
            }
        }

        public override PSHostUserInterface UI
        {
            get
            {
                return null;
            }
        }

        //This is the version of the PSHost implementation.
        //Note that this is different than the version of the PowerShell engine. 
        public override Version Version
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        public override void EnterNestedPrompt()
        {
            throw new NotImplementedException(
                "The method or operation is not implemented.");
        }

        public override void ExitNestedPrompt()
        {
            throw new NotImplementedException(
                "The method or operation is not implemented.");
        }
        public override void NotifyBeginApplication()
        {
            return;
        }


        public override void NotifyEndApplication()
        {
            return;
        }

        /// <summary>
        /// PowerShell calls this for an exit statement in a script. Nothing here stops the run, so
        /// callers must check ShouldExit and ExitCode afterwards. ExitCode stays 0 until then.
        /// </summary>
        public override void SetShouldExit(int exitCode)
        {
            this.ShouldExit = true;
            this.exitCode = exitCode;
        }
    
    }
}
