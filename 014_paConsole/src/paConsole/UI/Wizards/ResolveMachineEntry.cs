/*
 * Resolves a batch of machine names in parallel on the thread pool. Each entry can ping its host,
 * then reads Win32_ComputerSystem over WMI to fill in its NetBIOS, DNS and domain names, and fails
 * if the machine is not a domain member. ResolveState queues the entries, runs at most 25 at a
 * time and tops the running set back up once fewer than 10 remain. It raises refresh and
 * completion events per entry and a done event at the end. Entries call back into the state they
 * were started with for abort checks and progress, while ResolveConnectionProperties supplies
 * timeouts and key-chain credentials.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalnoRix.WMI;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Management;
using CalnoRix.Security;
using CalnoRix.ZalriVio;
using System.Net.NetworkInformation;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Query.Interfaces;

namespace paConsole.UI.Wizards
{
    public class ResolveMachineEntry
    {
        /// <summary>
        /// Set once WMI reports LocalCredentials for this entry, so later connections skip explicit
        /// credentials and use the caller's own identity.
        /// </summary>
        private bool isLocalMachine = false;

        public string Name { get; set; }

        public bool Succuess { get; set; }
        public bool Completed { get; set; }

        public DataRow DataRow { get; set; }

        public string Netbios { get; set; }

        public string DnsName { get; set; }

        public string Description { get; set; }

        public string DomainDnsName { get; set; }

        /// <summary>
        /// Gives 0 while resolving, 1 after success and -1 after failure; Flush writes it to the
        /// "Status" column.
        /// </summary>
        public int Status
        {
            get
            {
                if (Completed == false) return 0;

                if (Succuess == true) return 1;
                return -1;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread through ResolveState.ResolveItem. Any exception, including
        /// the abort exception, becomes the Description and marks failure. The finally block marks
        /// completion and tells the state, which frees the running slot and refills it; without it,
        /// a failing entry would keep its slot and ResolveDone would never be raised.
        /// </summary>
        public void Resolve(ResolveState state)
        {
            this.Completed = false;
            this.Succuess = false;

            try
            {
                CheckPing(state);

                UpdateFromWMI(state);

                Description = "Done";
                Succuess = true;
            }
            catch (Exception ex)
            {
                Succuess = false;
                Description = ex.Message;
            }
            finally
            {
                Completed = true;
                state.EntryCompleted(this);
            }
        }

        private void UpdateFromWMI(ResolveState state)
        {
            state.CheckForAbortion();
            Description = string.Format("Getting computer system data (WMI)...");
            state.EntryRefreshed(this);

            // Builds a packet-privacy, impersonating connection whose timeout comes from the
            // connection properties, e.g. 200 ms with the defaults.
            using (ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
            {
                ConnectionOptions conn = new ConnectionOptions();
                conn.Authentication = AuthenticationLevel.PacketPrivacy;
                conn.Impersonation = ImpersonationLevel.Impersonate;
                conn.Timeout = state.ConnectionProperties.ConnectionTimeout;

                IsxCredential creds = state.ConnectionProperties.GetCredentials();
                // Credentials are applied only while the target is not known to be local, because
                // WMI rejects explicit credentials on local connections and reports
                // LocalCredentials.
                if (creds != null && isLocalMachine == false)
                {
                    try
                    {
                        creds.ApplyDomainCredentials(conn);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("WMI data collection failed.", ex);
                    }
                }

                // For Name "srv01" the scope is \\srv01\root\cimv2.
                string scope = string.Format(@"\\{0}\root\cimv2", Name);
                ManagementScope MS = new ManagementScope(scope, conn);
                wmiHelperFunctions.SynchronizedConnect(MS);
                MOS.Scope = MS;

                state.CheckForAbortion();
                try
                {
                    using (ManagementObjectCollection MOC = MOS.Get())
                    {
                        // This throw is inside the try, so the general catch rewraps it as "WMI
                        // data collection failed: Module not found."
                        if (MOC.Count == 0)
                        {
                            // Should not go here, but just in case
                            throw new Exception("Module not found.");
                        }

                        // If several instances come back, the values from the last one remain.
                        foreach (ManagementObject MO in MOC)
                        {
                            Netbios = GetProperty<string>(MO, "Name");
                            DomainDnsName = GetProperty<string>(MO, "Domain");
                            // With dnsHostName "srv01" and Domain "corp.local" this gives
                            // "srv01.corp.local". A missing host name yields null and leaves
                            // ".corp.local".
                            DnsName = string.Format("{0}.{1}", GetProperty<string>(MO, "dnsHostName"), DomainDnsName);

                            // A missing or unconvertible DomainRole falls back to NOT_AVAILABLE,
                            // which ValidateDomainMembership rejects. Its exception is rewrapped
                            // below as "WMI data collection failed: Computer …".
                            e_DomainRole domainRole = (e_DomainRole)GetProperty<int>(MO, "DomainRole", (int)e_DomainRole.NOT_AVAILABLE);
                            ValidateDomainMembership(domainRole);
                        }
                    }
                }
                catch (ManagementException me)
                {
                    // Retries the whole query with isLocalMachine set, so the second attempt
                    // connects without credentials.
                    if (me.ErrorCode == ManagementStatus.LocalCredentials)
                    {
                        isLocalMachine = true;
                        UpdateFromWMI(state);
                        return;
                    }

                    throw new Exception("WMI data collection failed: " + me.Message);
                }
                catch (Exception ex)
                {
                    throw new Exception("WMI data collection failed: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Only these three roles fail; member workstations, member servers and domain controllers
        /// pass without change.
        /// </summary>
        private void ValidateDomainMembership(e_DomainRole domainRole)
        {
            switch (domainRole)
            {
                case e_DomainRole.STANDALONE_WORKSTATION:
                case e_DomainRole.STAND_ALONE_SERVER:
                case e_DomainRole.NOT_AVAILABLE:
                    throw new Exception(string.Format("Computer {0} ({1}) is not a domain member.", Netbios, DnsName));
            }
        }

        private T GetProperty<T>(ManagementObject MO, string prop)
        {
            return GetProperty<T>(MO, prop, default(T));
        }

        /// <summary>
        /// Any failure falls back to defaultValue: a missing property, a failed conversion, or a
        /// null converted to a value type. A null converted to string stays null.
        /// </summary>
        private T GetProperty<T>(ManagementObject MO, string prop, T defaultValue)
        {
            object value = null;
            T retVal = default(T);

            try
            {
                value = MO.Properties[prop].Value;
                retVal = (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                retVal = defaultValue;
            }
            return retVal;
        }

        /// <summary>
        /// Returns early when ping testing is off. Otherwise it uses PingTimeout in milliseconds,
        /// 50 with the defaults.
        /// </summary>
        private void CheckPing(ResolveState state)
        {
            state.CheckForAbortion();
            if (state.PingMng.DoPingTest == false) return;

            Description = string.Format("Pinging {0}..", Name);
            state.EntryRefreshed(this);
            Ping ping = new Ping();
            PingReply pReply = ping.Send(Name, (int)state.ConnectionProperties.PingTimeout.TotalMilliseconds);

            if (pReply.Status != IPStatus.Success)
            {
                // The IPStatus name goes through sxFormatString.AddSpaceBeforeCapital and is then
                // upper-cased for the message.
                throw new Exception("Ping test failed with the following error code: " + sxFormatString.AddSpaceBeforeCapital(pReply.Status.ToString()).ToUpper());
            }
        }

        /// <summary>
        /// Description is always copied, so progress text shows while running. The result columns
        /// and the completed counter change only when completed is true, so each such call adds one
        /// to Completed.
        /// </summary>
        internal void Flush(ResolveState state, bool completed)
        {
            DataRow["Description"] = Description;
            if (completed == false) return;

            DataRow["Status"] = Status;
            DataRow["Netbios"] = Netbios;
            DataRow["DnsHostName"] = DnsName;
            state.IncreaseCompleted();
        }

        /// <summary>
        /// Name and NetBios both take the NetBIOS value, and FQDN takes the composed DNS name.
        /// </summary>
        public ResultMachineInfo ToResultMachineInfo()
        {
            return new ResultMachineInfo()
            {
                Description = Description,
                DomainDnsName = DomainDnsName,
                FQDN = DnsName,
                Name = Netbios,
                NetBios = Netbios,
            };
        }
    }

    public class ResolveState
    {
        /// <summary>
        /// Running entries are keyed by their hash code, and EntryCompleted uses the same key to
        /// release a slot. The lock on this dictionary also guards the waiting queue and the
        /// counters.
        /// </summary>
        private Dictionary<int, ResolveMachineEntry> running = new Dictionary<int, ResolveMachineEntry>();
        private Queue<ResolveMachineEntry> waiting = new Queue<ResolveMachineEntry>();
        /// <summary>
        /// With 60 entries, 25 start. No new entries start until the running count falls to 9. Then
        /// FillRunning tops it back up to 25 from the queue.
        /// </summary>
        private const int MaxRunning = 25;
        private const int Refill = 10;

        public bool Aborted { get; private set; }
        public ResolveConnectionProperties ConnectionProperties { get; set; }
        internal PingCheckStatus PingMng { get; set; }

        public event EventHandler<ResolveManchineEventArgs> ResolveEntryCompleted;

        public event EventHandler<ResolveManchineEventArgs> ResolveEntryRefreshed;

        public event EventHandler ResolveDone;

        public int Count { get; private set; }
        public int Completed { get; set; }

        /// <summary>
        /// New entries are appended to whatever is already waiting. With an empty list nothing is
        /// queued to the pool, so no entry completes and this path raises no ResolveDone.
        /// </summary>
        public void Start(List<ResolveMachineEntry> entries, PingCheckStatus pingMng)
        {
            this.PingMng = pingMng;
            Aborted = false;
            Count = entries.Count;
            Completed = 0;

            foreach (ResolveMachineEntry entry in entries)
            {
                waiting.Enqueue(entry);
            }

            FillRunning();
        }

        /// <summary>
        /// Entries already on the pool keep running until their next CheckForAbortion. Their hashes
        /// are gone from running by then, so they trigger no refill or second done event, but their
        /// completion events still fire.
        /// </summary>
        public void Abort()
        {
            Clear();
            Aborted = true;
            OnResolveDone();
        }

        public void Clear()
        {
            lock (running)
            {
                Count = Completed = 0;
                running.Clear();
                waiting.Clear();
            }
        }

        private void FillRunning()
        {
            lock (running)
            {
                // Stops when aborted, when 25 entries are running, or when the queue is empty.
                // Because lock is reentrant, EntryCompleted can call this while it already holds
                // the lock.
                while (Aborted == false && running.Count < MaxRunning && waiting.Count > 0)
                {
                    ResolveMachineEntry entry = waiting.Dequeue();
                    int hash = entry.GetHashCode();
                    running[hash] = entry;
                    System.Threading.ThreadPool.QueueUserWorkItem(ResolveItem, entry);
                }
            }
        }

        private void ResolveItem(object arg)
        {
            ResolveMachineEntry entry = arg as ResolveMachineEntry;
            if (entry == null) return;
            entry.Resolve(this);
        }

        public void CheckForAbortion()
        {
            if (Aborted == true)
            {
                throw new Exception("Operation aborted by the user.");
            }
        }

        public void EntryCompleted(ResolveMachineEntry entry)
        {
            int hash = entry.GetHashCode();
            lock (running)
            {
                if (running.ContainsKey(hash))
                {
                    running.Remove(hash);

                    // A finished entry refills the pool only when fewer than 10 are running. Done
                    // is raised once the queue is empty and the last running entry has been
                    // removed.
                    if (running.Count < Refill)
                    {
                        if (waiting.Count > 0)
                        {
                            FillRunning();
                        }
                        else if (running.Count <= 0)
                        {
                            // The done event is raised while the lock is still held.
                            OnResolveDone();
                        }
                    }
                }
            }
            // Raised outside the lock after the bookkeeping, for every entry that reports
            // completion.
            OnResolveEntryCompleted(entry);
        }

        public void EntryRefreshed(ResolveMachineEntry entry)
        {
            OnResolveEntryRefereshed(entry);
        }

        private void OnResolveEntryCompleted(ResolveMachineEntry entry)
        {
            if (ResolveEntryCompleted != null)
            {
                ResolveEntryCompleted(this, new ResolveManchineEventArgs() { Entry = entry, Completed = true });
            }
        }

        private void OnResolveEntryRefereshed(ResolveMachineEntry entry)
        {
            if (ResolveEntryRefreshed != null)
            {
                ResolveEntryRefreshed(this, new ResolveManchineEventArgs() { Entry = entry });
            }
        }

        private void OnResolveDone()
        {
            if (ResolveDone != null)
            {
                ResolveDone(this, EventArgs.Empty);
            }
        }

        internal void IncreaseCompleted()
        {
            lock (running)
            {
                Completed++;
            }
        }
    }

    public class ResolveConnectionProperties
    {
        public string CredentialsKey { get; set; }
        public TimeSpan PingTimeout { get; set; }
        public TimeSpan ConnectionTimeout { get; set; }

        /// <summary>
        /// Returns null for an empty key or an unknown key-chain item, and UpdateFromWMI then
        /// connects without explicit credentials.
        /// </summary>
        public IsxCredential GetCredentials()
        {
            if (string.IsNullOrEmpty(CredentialsKey))
                return null;

            KeyChainItem item = KeyChainFactory.PrimaryChain.GetItem(CredentialsKey);

            if (item == null)
                return null;

            return item.Creds;
        }

        /// <summary>
        /// Each read builds a new instance: no credentials, a 50 ms ping timeout and a 200 ms WMI
        /// connection timeout.
        /// </summary>
        public static ResolveConnectionProperties Default
        {
            get
            {
                return new ResolveConnectionProperties()
                {
                    CredentialsKey = null,
                    PingTimeout = TimeSpan.FromMilliseconds(50),
                    ConnectionTimeout = TimeSpan.FromMilliseconds(200),
                };
            }
        }
    }

    public class ResolveManchineEventArgs : EventArgs
    {
        public ResolveMachineEntry Entry { get; set; }
        /// <summary>
        /// True only in completion events; refresh events leave it false.
        /// </summary>
        public bool Completed { get; set; }
    }

    public class ListCountChangedEventArgs : EventArgs
    {
        public int Count { get; set; }

        public ListCountChangedEventArgs(int count)
        {
            Count = count;
        }
    }
}
