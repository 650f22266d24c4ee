using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// One machine in an agent deployment or control operation: the prerequisite test states, the
    /// machine's names and versions, and the operation's progress, description and abort flag.
    /// </summary>
    public class paMachineSetupItem : INotifyPropertyChanged
    {
        private const int LastPhase = 7;

        private readonly List<Action<int>> _onProgress = new List<Action<int>>();
        private readonly List<Action<string>> _onDescription = new List<Action<string>>();
        private int _progress;
        private string _description;
        private eTestState _success;
        private volatile bool _aborted;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool bDiferentVersionDiscovered { get; set; }
        public bool bInstallMode { get; set; }
        public bool bReady { get; set; }
        public bool CheckPing { get; set; }
        public bool SkipPreRequisites { get; set; }
        public bool OperationSkipped { get; set; }
        public string ComputerName { get; set; }
        public string FQDN { get; set; }
        public string NetBios { get; set; }
        public string DomainDnsName { get; set; }
        public string SiteId { get; set; }
        public Guid Guid { get; set; }
        public int Port { get; set; }
        public KeyChainItem KeyChainItem { get; set; }
        public FrameworkVersion FrameworkVersion { get; set; }
        public short FrameworkFlags { get; set; }
        public int FrameworkReleaseNumber { get; set; }
        public bool ExtractLocal { get; set; }
        public bool EnableAgentManager { get; set; }
        public bool OfferInstallDotNet { get; set; }
        public bool IsDotNetDeployRequired { get; set; }
        public Version OSVersion { get; set; }
        public Version oDiferentVersion { get; set; }
        public AgentOperations OperationType { get; set; }

        public eTestState Ping { get; set; }
        public eTestState Resolve { get; set; }
        public eTestState RPC { get; set; }
        public eTestState WMI { get; set; }
        public eTestState DotNet { get; set; }
        public eTestState Install { get; set; }
        public eTestState Run { get; set; }
        public eTestState Connection { get; set; }

        public eTestState Success
        {
            get { return _success; }
            set
            {
                _success = value;
                FirePropertyChanged(nameof(Success));
            }
        }

        /// <summary>Percent done; -1 marks a failed operation. Registered callbacks get each value.</summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                foreach (var callback in _onProgress.ToArray())
                    callback(value);
                FirePropertyChanged(nameof(Progress));
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                foreach (var callback in _onDescription.ToArray())
                    callback(value);
                FirePropertyChanged(nameof(Description));
            }
        }

        public bool IsRunning { get; private set; }

        public bool IsAborted => _aborted;

        public void OnProgress(Action<int> callback) => _onProgress.Add(callback);

        public void OnDescription(Action<string> callback) => _onDescription.Add(callback);

        /// <summary>Phases run 1 to 7, the last one being done; a negative phase marks failure.</summary>
        public void SetProgressByPhase(int phase)
        {
            Progress = phase < 0 ? -1 : Math.Min(phase, LastPhase) * 100 / LastPhase;
        }

        public void OperationStarted()
        {
            _aborted = false;
            IsRunning = true;
            FirePropertyChanged(nameof(IsRunning));
        }

        public void EndOperation()
        {
            IsRunning = false;
            FirePropertyChanged(nameof(IsRunning));
        }

        public void Abort() => _aborted = true;

        /// <summary>Stops the running step once Abort was called.</summary>
        public void CheckAborted()
        {
            if (_aborted)
                throw new OperationCanceledException("The operation on " + (string.IsNullOrEmpty(FQDN) ? ComputerName : FQDN) + " was aborted");
        }

        /// <summary>Tells whoever shows the item that its states changed.</summary>
        public void SignalMonitor() => FirePropertyChanged(string.Empty);

        public virtual string GetHeaderText() => Description;

        public virtual Image GetOperationImage() => null;

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
