/*
 * Resolves a Linux domain controller. It checks SSH access and the OS flavor, then takes the
 * host's name and domain from DNS. Each failure throws an exception with a short message, which
 * the base Resolve turns into a failed status and Description.
 */
using System;
using ZalriVio.ServiceDiscovery.Common.Types;
using log4net;
using Renci.SshNet;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.Query.Interfaces;

namespace CalnoRix.ZalriVio.Client.Query
{
	public class ResolveLinuxDCMachineEntry : ResolveEntry
	{
	    private const int CSSH_PORT = 22;
	    private const int CSSH_Timeout = 10;
	    private const int CSSH_COMMAND_TIMEOUT = 30;
	    private const string cUnsupportedOperatinSystem = "Unsupported operating system";
        
        public ResolveLinuxDCMachineEntry(){}

		public override void DoResolve(ResolveState state)
		{
            // With any other state type nothing is checked, and the base Resolve still marks the
            // entry as succeeded.
            if (!(state is LinuxDCResolveState linuxDcResolveState))
			{
				return;
			}
			TestSSH(linuxDcResolveState);
			ValidateLinuxDNS();
		}

        private void TestSSH(LinuxDCResolveState linuxDcResolveState)
		{
			// Stops here if the run has been aborted, then reports progress text before the slow
			// connect.
			linuxDcResolveState.CheckForAbortion();

            Description = $"SSH connection {Name}..";
			linuxDcResolveState.EntryRefreshed(this);

            KeyChainItem KeyChainItem = linuxDcResolveState.ConnectionProperties.KeyChainItem;

            SshClient sshClient = null;
            SshCommand sshCommand = null;

            try
            {
                if (KeyChainItem == null)
                {
                    throw new Exception("authentication failed");
                }
                var UserName = KeyChainItem.UserName;
                if (KeyChainItem.UserDomain != ".")
                {
                    if (UserName != null)
                    {
                        if (!UserName.Contains("@"))
                        {
                            UserName = KeyChainItem.UserName + "@" + KeyChainItem.UserDomain;
                        }
                    }
                }
                // When IsSSH is set, the clear-text "password" is used as private-key text rather
                // than as a password.
                var conn = GetConnectionInfo(Name, CSSH_PORT, UserName, KeyChainItem.getClearTextPassword(), KeyChainItem.IsSSH);
                conn.Timeout = TimeSpan.FromSeconds(CSSH_Timeout);
                sshClient = new SshClient(conn);
                sshClient.Connect();

                // The output of this command is checked below to find the Linux flavor.
                sshCommand = sshClient.CreateCommand("cat /etc/system-release");
                sshCommand.CommandTimeout = TimeSpan.FromSeconds(CSSH_COMMAND_TIMEOUT);
                var result = sshCommand.Execute();
            }
            catch (Exception ex)
            {
                // Any connect, authentication or command error comes out as "SSH port 22 error:
                // ..." and ends the resolve.
                throw new Exception($"SSH port {CSSH_PORT} error: {ex.Message}");
            }
            finally
            {
                // Disconnect and Dispose run only for a client that is still connected.
                if (sshClient != null && sshClient.IsConnected)
                {
                    sshClient.Disconnect();
                    sshClient.Dispose();
                }
            }

            if (sshCommand != null)
            {
                if (sshCommand.Result != null)
                {
                    // Output that contains none of "Red Hat", "CentOS" or "IGEL" is rejected,
                    // unless the state allows unsupported flavors. In that case the entry passes
                    // with the not-fully-supported warning.
                    if (!(sshCommand.Result.Contains("Red Hat") || sshCommand.Result.Contains("CentOS") || sshCommand.Result.Contains("IGEL")))
                    {
                        if (!linuxDcResolveState.IsAllowUnsupportedLinux)
                        {
                            throw new Exception(cUnsupportedOperatinSystem);
                        }
                        Description = NOT_FULLY_SUPPORTED;
                    }
                }
            }
		}

        private ConnectionInfo GetConnectionInfo(string host, int port, string username, string credential, bool isSshKeyUsed)
        {
            ConnectionInfo authenticationMethod = null;
            if (!isSshKeyUsed)
            {
                authenticationMethod = new ConnectionInfo(host, port, username, 
                    new PasswordAuthenticationMethod(username, credential));
            }
            else
            {
                // The credential text is turned into a stream that is read as a private key file.
                using (var stream = credential.ToStream())
                {
                    var privateKeyFile = new PrivateKeyFile(stream);
                    var keyFiles = new[] { privateKeyFile };
                    var authenticationMethods = new System.Collections.Generic.List<AuthenticationMethod>();

                    authenticationMethods.Add(new PrivateKeyAuthenticationMethod(username, keyFiles));
                    
                    authenticationMethod = new ConnectionInfo(host, port, username, authenticationMethods.ToArray());
                }
            }

            // This timeout is set here and again by the caller; both use 10 seconds.
            authenticationMethod.Timeout = TimeSpan.FromSeconds(10);
            return authenticationMethod;
        }

		private void ValidateLinuxDNS()
		{
			try
			{
				// The resolved host name must be fully qualified. "dc1.corp.local" gives Name
				// "dc1", DomainDnsName "corp.local" and DnsName "dc1.corp.local", while a name
				// with no dot fails.
				var hostName = System.Net.Dns.GetHostEntry(Name).HostName;

				if (hostName.CompareTo(String.Empty) == 0)
					throw new Exception();

				int index = hostName.IndexOf(".");

					if(index != -1)
					{
						DnsName = hostName;
						Name = hostName.Remove(index);
						DomainDnsName = hostName.Remove(0, (index+1));
						return;
					}

				throw new Exception();
			}
			catch
			{
				// Every failure, including the empty-name and no-dot cases, turns into the same
				// message.
				throw new Exception("Failed to get DNS name");
			}
		}

		public override ResultMachineInfo ToResultMachineInfo()
		{
            var resultMachineInfo = new ResultMachineInfo
            {
                Description = Description
            };

		    if (Description.CompareTo(NOT_FULLY_SUPPORTED) == 0)
		    {
                resultMachineInfo.IsNotFullySupportedLinux = true;
            }

			resultMachineInfo.DomainDnsName = DomainDnsName;
			resultMachineInfo.FQDN = DnsName;
			// The short host name fills both Name and NetBios.
			resultMachineInfo.Name = resultMachineInfo.NetBios = Name;
			return resultMachineInfo;
		}
	}
}
