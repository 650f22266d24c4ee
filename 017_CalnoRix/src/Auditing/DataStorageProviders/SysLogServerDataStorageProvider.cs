/*
 * Sends audit entries to a syslog server as RFC 5424 messages over TCP or UDP, using settings from
 * the audit settings component. The constructor reads a reconnect interval from the registry and
 * builds the sender. Each settings update rebuilds the sender, or disposes the provider when
 * syslog auditing is switched off. Commit first reconnects if the provider has been idle longer
 * than the interval, then sends, and after a failed send reconnects once and retries. Dispose
 * detaches from settings updates and releases the sender.
 */
using System;
using System.Diagnostics;
using Auditing.Interfaces;
using Microsoft.Win32;
using CalnoRix.Core.Auditing;
using SyslogNet.Client;
using SyslogNet.Client.Serialization;
using SyslogNet.Client.Transport;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using log4net;
using System.Reflection;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;

namespace Auditing.DataStorageProviders
{
    public class SysLogServerDataStorageProvider : IAuditingDataStorageProvider, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ISyslogMessageSender _sender;
        private readonly int _zalriVioProcessId;
        private readonly AuditingDisplayDetailsParser _displayDetailsBuilder;
        private bool _isDisposed;
        /// <summary>
        /// Time of the previous keep-alive check. It starts at DateTime.MinValue, so the first
        /// Commit always reconnects.
        /// </summary>
        private DateTime _lastSenderCreationTime;
        private readonly object _lastSenderCreationTimeUpdateLock = new object();
        private bool _enabled;
        private readonly IAuditSettingsComponent _auditSettingsComponent;
        /// <summary>
        /// Idle limit in minutes before a reconnect; 10 unless the registry overrides it.
        /// </summary>
        private int _syslogReconnectTime = 10;

        public SysLogServerDataStorageProvider(IAuditSettingsComponent component)
        {
            Enabled = true;
            _displayDetailsBuilder = new AuditingDisplayDetailsParser();
            _zalriVioProcessId = Process.GetCurrentProcess().Id;
            _auditSettingsComponent = component ?? throw new ArgumentNullException(nameof(component));
            _auditSettingsComponent.ObjectUpdated += OnAuditSettingsUpdated;

            ReadAuditingSettings();
            CreateSender();
        }

        public string TypeName => "SysLogServerDataStorageProvider";

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Read from the component on every access, so each sender creation uses its current
        /// values.
        /// </summary>
        private AuditSettingsModel AuditSettingsModel => _auditSettingsComponent.Object;


        private void OnAuditSettingsUpdated(object sender, ObjectUpdatedEventArgs<AuditSettingsModel> eventArgs)
        {
            // Switching syslog auditing off disposes the provider, which also unsubscribes it, so
            // enabling it again later does not rebuild this instance.
            if (!eventArgs.NewObject.SysLogIsAuditEnabled)
            {
                Dispose();
                return;
            }

            if (_isDisposed)
            {
                return;
            }
            
            ReadAuditingSettings();
            CreateSender();
        }

        private void CreateSender()
        {
            try
            {
                // Tcp selects a TCP sender; any other protocol value falls back to UDP.
                switch (AuditSettingsModel.SysLogProtocol)
                {
                    case AuditSysLogProtocols.Tcp:
                    {
                        _sender = new SyslogTcpSender(AuditSettingsModel.SysLogHost, AuditSettingsModel.SysLogPort);
                        break;
                    }
                    default:
                    {
                        _sender = new SyslogUdpSender(AuditSettingsModel.SysLogHost, AuditSettingsModel.SysLogPort);
                        break;
                    }
                }

                Logger.Info($"Sys Log - Successful connection to the server ({AuditSettingsModel.SysLogHost}:{AuditSettingsModel.SysLogPort}, protocol: {AuditSettingsModel.SysLogProtocol}).");
            }
            catch (Exception e)
            {
                Logger.Error("Sys Log - Exception during connection to the server.", e);
            }
        }

        private void ReadAuditingSettings()
        {
            try
            {
                using (var zalriVioRegistryHandler =
                     Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio", false))
                {
                 
                    // The value is read as minutes. A missing key or value keeps the current
                    // interval, and a value Convert cannot turn into an int is logged and also
                    // leaves the interval unchanged.
                    var systLogReconnectTime = zalriVioRegistryHandler?.GetValue("SyslogReconnectTime");
                    if (systLogReconnectTime != null)
                    {
                        _syslogReconnectTime = Convert.ToInt32(systLogReconnectTime);
                    }
                  
                }
            }
            catch (Exception e)
            {
                Logger.Error("Sys Log - Exception during reading audit settings from the registry.", e);
            }
        }

        public Task<bool> Commit(AuditEntry entry)
        {
            // Returns false without trying to connect when no sender was ever created.
            if (_sender == null)
            {
                Logger.Warn("event_name=SysLogSenderIsNull action_id=" + entry.ActionId + " group_id=" + entry.GroupId);
                return Task.FromResult(false);
            }

            SendKeepAliveMessage();
                       
            // The send is attempted at most twice: once, then again after one reconnect.
            var result = CommitInternal(entry);
            if (!result)
            {
                RestoreConnection();
                result = CommitInternal(entry);
            }

            // The work runs synchronously; the Task only wraps the result.
            return Task.FromResult(result);
        }

        private bool CommitInternal(AuditEntry entryToCommit)
        {
            try
            {
                Logger.Info("event_name=SysLogSendMessage action_id=" + entryToCommit.ActionId + " group_id=" + entryToCommit.GroupId);
                // Facility LogAudit and severity Informational; the host is the machine name, the
                // app name is "ZalriVio", the process id is this process's id, the message id is
                // "-", and the body is the entry's syslog string. The first argument, the
                // timestamp, is null.
                var message = new SyslogMessage(null,
                    Facility.LogAudit,
                    Severity.Informational,
                    Environment.MachineName,
                    "ZalriVio",
                    _zalriVioProcessId.ToString(),
                    "-",
                    entryToCommit.ToSyslogString());

                _sender?.Send(message, new SyslogRfc5424MessageSerializer());

                // Success means only that Send did not throw; with UDP this does not confirm
                // delivery.
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("event_name=SysLogSendMessageFault", e);
            }

            return false;
        }

        /// <summary>
        /// Reconnects when more than _syslogReconnectTime minutes have passed since the previous
        /// call. The timestamp is refreshed on every call, so this measures idle time, not sender
        /// age. With the default of 10, commits at minute 0 and minute 11 reconnect at 11, while
        /// commits every 5 minutes never reconnect.
        /// </summary>
        private void SendKeepAliveMessage()
        {
            //this is preventing not needed resource allocation of sender creation which is relatively heavy  
            if (DateTime.Now.Subtract(_lastSenderCreationTime).TotalMinutes > _syslogReconnectTime)
            {
                lock (_lastSenderCreationTimeUpdateLock)
                {
                    // Checked again inside the lock so that concurrent commits reconnect only
                    // once; the first thread in updates the time before the others test it.
                    if (DateTime.Now.Subtract(_lastSenderCreationTime).TotalMinutes > _syslogReconnectTime)
                    {
                        _lastSenderCreationTime = DateTime.Now;
                        RestoreConnection();
                    }
                }
            }

            _lastSenderCreationTime = DateTime.Now;
        }

        private void RestoreConnection()
        {
            try
            {
                Logger.Info("event_name=SysLogRestoreConnection");
                // Reached only through Commit after its null check, so _sender is set here.
                // Reconnect failures are logged, and the next send attempt decides the result.
                _sender.Reconnect();
            }
            catch (Exception e)
            {
                Logger.Error("event_name=SysLogRestoreConnectionFault", e);
            }
        }

        public void Dispose()
        {
            // Runs both from callers and from OnAuditSettingsUpdated; the null check covers a
            // sender that was never created.
            Logger.Info("Disposing syslog Data provider object");
            _auditSettingsComponent.ObjectUpdated -= OnAuditSettingsUpdated;
            _sender?.Dispose();
            _isDisposed = true;
        }
    }
}
