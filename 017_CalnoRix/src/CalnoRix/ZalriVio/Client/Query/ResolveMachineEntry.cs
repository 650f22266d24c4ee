/*
 * Resolves one machine by name: it optionally pings the machine, then queries Win32_ComputerSystem
 * over WMI to fill the NetBIOS name, domain and DNS name, and rejects machines that are not domain
 * members. DoResolve runs the ping step and then the WMI step on a MachineResolveState. Each step
 * checks for abort, sets Description and raises EntryRefreshed before its network work, and
 * reports failure by throwing. ToResultMachineInfo copies the gathered values into a
 * ResultMachineInfo for display.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using CalnoRix.General;
using ZalriVio.Common.Enums;
using CalnoRix.Security;
using CalnoRix.WMI;

namespace CalnoRix.ZalriVio.Client.Query
{
    // Resolve state for a machine
    public class ResolveMachineEntry : ResolveEntry
    {
        private string netbios;
        /// <summary>
        /// Set once WMI reports LocalCredentials; from then on, explicit credentials are no longer
        /// applied to the connection options.
        /// </summary>
        private bool transportFailed = false;

        public ResolveMachineEntry() : base() { }

        //Properties
        public string Netbios
        {
            get { return netbios; }
            set { netbios = value; }
        }

        // Resolve the entry asynchronously
        public override void DoResolve(ResolveState state)
        {
            // With any other state type the entry returns without resolving and without an error.
            MachineResolveState st = state as MachineResolveState;
            if (st == null)
                return;

            // Do ping test if needed
            DoPingTest(st);

            // Resolve wmi data (ComputerSystem)
            GetWMIComputerSystemData(st);
        }

        ///////////////////////////////////////////

        // Get computer system wmi data
        private void GetWMIComputerSystemData(MachineResolveState state)
        {
            state.CheckForAbortion();

            Description = $"Getting machine system data (WMI)...";
            state.EntryRefreshed(this);

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
            {
                // Build connection options
                ConnectionOptions options = new ConnectionOptions();
                // PacketPrivacy encrypts and signs the WMI traffic, and Impersonate lets the
                // remote side act with the connecting identity.
                options.Authentication = AuthenticationLevel.PacketPrivacy;
                options.Impersonation = ImpersonationLevel.Impersonate;
                options.Timeout = state.ConnectionProperties.ConnectionTimeout;

                // Determine and assign credentials
                IsxCredential domainCredentials = state.ConnectionProperties.GetCredentials();

                // With no credentials, or after a LocalCredentials failure, the connection runs
                // under the caller's own identity. A failure while applying credentials is wrapped
                // in a plain Exception that keeps the original as its inner exception.
                if (domainCredentials != null)
                {
                    // Use defaults if needed based on WMI auth method
                    if (!transportFailed)
                    {
                        try { domainCredentials.ApplyDomainCredentials(options); }
                        catch (Exception ex)
                        { throw new Exception("WMI data collection failed.", ex); }
                    }
                }

                // Build search scope
                ManagementScope scope = new ManagementScope(
                    string.Format(@"\\{0}\root\cimv2", Name), options);
                wmiHelperFunctions.SynchronizedConnect(scope);

                // Search for wmi objects
                searcher.Scope = scope;
                state.CheckForAbortion();
                try
                {
                    using (ManagementObjectCollection coll = searcher.Get())
                    {
                        // An empty result becomes an exception, which the general catch below
                        // wraps again.
                        if (coll.Count == 0)
                            throw new Exception("Module not found.");

                        // Get the results
                        foreach (ManagementObject man in coll)
                        {
                            // Gather computer info
                            Netbios = wmiGetPropertyValue<string>(man, "Name");
                            DomainDnsName = wmiGetPropertyValue<string>(man, "Domain");
                            string hostName = wmiGetPropertyValue<string>(man, "dnsHostName");
                            // Falls back to the NetBIOS name when WMI reports no dnsHostName.
                            // DnsName keeps Name when Name is already a dotted DNS name; otherwise
                            // it joins hostName and Domain, so "srv01" and "ad.example.com" give
                            // "srv01.ad.example.com".
                            if (string.IsNullOrEmpty(hostName)) hostName = Netbios;

                            // Compose Fully Qualified Domain Name
                            if (isFullyQualifiedName())
                            { DnsName = Name; }
                            else
                            { DnsName = $"{hostName}.{DomainDnsName}"; }

                            // Check that machine is member of a domain
                            DomainRole role = (DomainRole)wmiGetPropertyValue<int>(man, "DomainRole", (int)DomainRole.Unknown);
                            // A missing or unconvertible DomainRole becomes Unknown, which
                            // VerifyDomainMember rejects just like a standalone role.
                            VerifyDomainMember(role);
                        }
                    }
                }
                catch (ManagementException ex)
                {
                    // WMI refuses explicit credentials on a local connection, so the retry sets
                    // transportFailed and the second pass skips ApplyDomainCredentials. An
                    // exception from the retry leaves this catch directly and is not wrapped by
                    // the clause below.
                    if (ex.ErrorCode == ManagementStatus.LocalCredentials)
                    {
                        transportFailed = true;
                        GetWMIComputerSystemData(state);
                    }
                    else
                        throw new WmiException(ex, Name,
                            "Win32_ComputerSystem", "Computer System");
                }
                catch (Exception ex)
                {
                    // Wraps everything else, including the not-found and not-a-domain-member
                    // exceptions thrown above; the new exception keeps the original message text
                    // but has no inner exception.
                    throw new Exception("WMI data collection failed: " + ex.Message);
                }
            }
        }
        private bool isFullyQualifiedName()
        {
            // True only for a name that passes the DNS pattern check and contains a dot, such as
            // "srv01.ad.example.com"; a bare "srv01" returns false.
            if (global::CalnoRix.ZalriVio.Utils.ValidateDNSRegx(Name))
                return Name.Contains(".");
            else
                return false;
        }
        private void VerifyDomainMember(DomainRole eRole)
        {
            // Any role other than these three passes.
            if (eRole == DomainRole.StandAloneWorkstation ||
                eRole == DomainRole.StandAloneServer || eRole == DomainRole.Unknown)
                throw new Exception(string.Format("Machine {0} ({1}) is not a domain member.", Name, Netbios));
        }
        private T wmiGetPropertyValue<T>(ManagementObject wmiObj, string propertyName)
        {
            return wmiGetPropertyValue<T>(wmiObj, propertyName, default(T));
        }
        /// <summary>
        /// Converts with Convert.ChangeType, and any failure, such as a missing property or a null
        /// value converted to int, returns nullDefaultValue. A null value converted to string
        /// returns null without failing.
        /// </summary>
        private T wmiGetPropertyValue<T>(ManagementObject wmiObj, string propertyName, T nullDefaultValue)
        {
            T value = default(T);
            try
            {
                value = (T)Convert.ChangeType(
                                wmiObj.Properties[propertyName].Value, typeof(T));
            }
            catch (Exception) { value = nullDefaultValue; }
            return value;
        }
        // Ping the machine
        private void DoPingTest(MachineResolveState state)
        {
            state.CheckForAbortion();
            // The whole step is skipped when pinging is switched off.
            if (!state.PingMng.DoPingTest)
                return;

            Description = string.Format("Pinging {0}..", Name);
            state.EntryRefreshed(this);

            Ping pingSender = new Ping();
            // The TimeSpan timeout is truncated to whole milliseconds for Ping.Send.
            PingReply reply = pingSender.Send(Name,
                (int)state.ConnectionProperties.PingTimeout.TotalMilliseconds);
            // Any status other than Success fails the entry; the status name is spaced at its
            // capitals by sxFormatString.AddSpaceBeforeCapital and then upper-cased for the
            // message.
            if (reply.Status != IPStatus.Success)
            {
                throw new Exception($"Ping test failed with the following error code: {sxFormatString.AddSpaceBeforeCapital(reply.Status.ToString()).ToUpper()}");
            }
        }

        // Convert the entry into a computer machine data object
        public override ResultMachineInfo ToResultMachineInfo()
        {
            // Name and NetBios both take the NetBIOS name reported by WMI, not the name the entry
            // was resolved with; IsNotFullySupportedLinux stays false, so the computer icon is
            // shown.
            return new ResultMachineInfo()
                {
                    Description = Description,
                    DomainDnsName = DomainDnsName,
                    FQDN = DnsName,
                    Name = Netbios,
                    NetBios = Netbios
                };

        }
    }
}
