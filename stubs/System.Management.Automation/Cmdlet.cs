// Stands in for Cmdlet and PSCmdlet of System.Management.Automation: the steps a cmdlet runs and
// the Write* calls through which it hands objects, messages and errors to the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Host;

namespace System.Management.Automation
{
    public abstract class Cmdlet
    {
        internal CommandProcessor Processor;

        protected virtual void BeginProcessing()
        {
        }

        protected virtual void ProcessRecord()
        {
        }

        protected virtual void EndProcessing()
        {
        }

        internal void RunSteps()
        {
            BeginProcessing();
            ProcessRecord();
            EndProcessing();
        }

        public void WriteObject(object sendToPipeline)
        {
            Processor.Output.Add(sendToPipeline);
        }

        public void WriteObject(object sendToPipeline, bool enumerateCollection)
        {
            if (enumerateCollection && sendToPipeline is IEnumerable items && !(sendToPipeline is string))
            {
                foreach (var item in items)
                {
                    WriteObject(item);
                }
            }
            else
            {
                WriteObject(sendToPipeline);
            }
        }

        public void WriteDebug(string text)
        {
            Processor.Streams.Debug.Add(new DebugRecord(text));
        }

        public void WriteWarning(string text)
        {
            Processor.Streams.Warning.Add(new WarningRecord(text));
        }

        public void WriteError(ErrorRecord errorRecord)
        {
            Processor.Streams.Error.Add(Qualify(errorRecord));
        }

        /// <summary>
        /// Ends the cmdlet: the host's Invoke throws with this record.
        /// </summary>
        public void ThrowTerminatingError(ErrorRecord errorRecord)
        {
            Qualify(errorRecord);
            throw new RuntimeException(errorRecord.Exception?.Message, errorRecord.Exception, errorRecord);
        }

        /// <summary>
        /// There is no one to ask, so the answer is no.
        /// </summary>
        public bool ShouldContinue(string query, string caption) => false;

        /// <summary>
        /// -WhatIf and -Confirm are not offered, so every change goes ahead.
        /// </summary>
        public bool ShouldProcess(string target) => true;

        public bool ShouldProcess(string target, string action) => true;

        /// <summary>
        /// Runs this cmdlet as it stands, without a host, and gives what it wrote.
        /// </summary>
        public IEnumerable<T> Invoke<T>() => Invoke().Cast<T>();

        public IEnumerable Invoke()
        {
            Processor = new CommandProcessor();
            RunSteps();
            return Processor.Output.ToArray();
        }

        private ErrorRecord Qualify(ErrorRecord errorRecord)
        {
            errorRecord.FullyQualifiedErrorId += "," + GetType().FullName;
            return errorRecord;
        }
    }

    public abstract class PSCmdlet : Cmdlet
    {
        public PSHost Host => Processor.Host;

        public InvocationInfo MyInvocation { get; } = new InvocationInfo();

        public SessionState SessionState { get; } = new SessionState();
    }

    public class InvocationInfo
    {
        internal InvocationInfo()
        {
        }

        /// <summary>
        /// The parameters given, by the name the cmdlet declares.
        /// </summary>
        public Dictionary<string, object> BoundParameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The line and place in the script; none here, where no script is parsed.
        /// </summary>
        public string PositionMessage { get; }
    }

    public sealed class SessionState
    {
        public PathIntrinsics Path { get; } = new PathIntrinsics();
    }

    public sealed class PathIntrinsics
    {
        internal PathIntrinsics()
        {
        }

        public PathInfo CurrentFileSystemLocation => new PathInfo(Environment.CurrentDirectory);
    }

    public sealed class PathInfo
    {
        internal PathInfo(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public override string ToString() => Path;
    }

    /// <summary>
    /// Where one run of a cmdlet sends what it writes.
    /// </summary>
    internal sealed class CommandProcessor
    {
        internal readonly List<object> Output = new List<object>();

        internal readonly PSDataStreams Streams;

        internal readonly PSHost Host;

        internal CommandProcessor() : this(new PSDataStreams(), new ConsoleHost())
        {
        }

        internal CommandProcessor(PSDataStreams streams, PSHost host)
        {
            Streams = streams;
            Host = host;
        }
    }
}
