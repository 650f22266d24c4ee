/*
 * Changes the Windows Firewall current profile's globally open ports and authorized applications
 * through the COM interfaces in NetFwTypeLib. Each public method gets the current profile from a
 * newly created manager through SetProfile, changes one of its collections, and passes the profile
 * to FreeProfile, which releases the COM reference. Port and application objects come from
 * getInstance, which creates COM instances by CLSID from a short name. FirewallOpenClosePort and
 * FirewallAuthorizeApplication wrap any failure in a new Exception that carries the original as
 * its inner exception, while FirewallClosePort and FirewallUnauthorizeApplication let exceptions
 * pass through unchanged.
 */
using System;
using System.Collections.Generic;
using NetFwTypeLib;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace CalnoRix.Windows.FirewallManager
{
    public class sxFirewallManager
    {
        public sxFirewallManager() { }

        /// <summary>
        /// toOpen defaults to true, so a call with only properties adds the port. With false, only
        /// iPort and eProtocol decide which entry is removed, although the other properties are
        /// still copied onto a new port object first.
        /// </summary>
        public void FirewallOpenClosePort(OpenPortProperties properties, bool toOpen = true)
        {
            try
            {
                INetFwProfile profile = SetProfile();
                INetFwOpenPorts ports = profile.GloballyOpenPorts;

                //create port object and set properties
                NetFwTypeLib.INetFwOpenPort port = (NetFwTypeLib.INetFwOpenPort)getInstance("INetOpenPort");
                port.Enabled = properties.bEnabled;
                port.IpVersion = properties.eIPVersion;
                port.Name = properties.sName;
                port.Port = properties.iPort;
                port.Protocol = properties.eProtocol;
                port.RemoteAddresses = properties.sRemoteAddresses;
                port.Scope = properties.eScope;

                //open or close the port
                if (toOpen)
                    ports.Add(port);
                else
                    ports.Remove(properties.iPort, properties.eProtocol);

                ports = null;
                FreeProfile(profile);
            }
            catch (Exception ex) 
            {
                throw new Exception("Unexpected error occurred during open port on firewall.", ex);
            }

        }
        /// <summary>
        /// Adds a program, identified by its process image file name, to the current profile's
        /// authorized applications, using the enabled flag, IP version, name, remote addresses and
        /// scope from properties.
        /// </summary>
        public void FirewallAuthorizeApplication(AuthorizeApplicationProperties properties)
        {
            try
            {
                INetFwProfile profile = SetProfile();
                INetFwAuthorizedApplications applications = profile.AuthorizedApplications;

                //create application and set properties
                NetFwTypeLib.INetFwAuthorizedApplication application = getInstance("INetAuthApp") as NetFwTypeLib.INetFwAuthorizedApplication;
                application.Enabled = properties.bEnabled;
                application.IpVersion = properties.eIpVersion;
                application.Name = properties.sName;
                application.ProcessImageFileName = properties.sProcessImageFileName;
                application.RemoteAddresses = properties.sRemoteAddresses;
                application.Scope = properties.eScope;

                //add the application
                applications.Add(application);
                FreeProfile(profile);
            }
            catch (Exception ex) 
            {
                throw new Exception("Unexpected error occurred during firewall authorize application.", ex);
            }
        }
        /// <summary>
        /// Converts the project's sxNET_FW_IP_PROTOCOL into the NetFwTypeLib enum before removing.
        /// For example, UDP maps to NET_FW_IP_PROTOCOL_UDP, and any value outside the three listed
        /// cases falls back to ANY.
        /// </summary>
        public void FirewallClosePort(int portNumber, sxNET_FW_IP_PROTOCOL protocol)
        {
            INetFwProfile profile = SetProfile();
            INetFwOpenPorts ports = profile.GloballyOpenPorts;

            NET_FW_IP_PROTOCOL_ ipProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
            switch (protocol)
            {
                case sxNET_FW_IP_PROTOCOL.NET_FW_IP_PROTOCOL_TCP:
                    ipProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                    break;
                case sxNET_FW_IP_PROTOCOL.NET_FW_IP_PROTOCOL_UDP:
                    ipProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
                    break;
                case sxNET_FW_IP_PROTOCOL.NET_FW_IP_PROTOCOL_ANY:
                    ipProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
                    break;
                default:
                    ipProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
                    break;
            }
            ports.Remove(portNumber, ipProtocol);

            ports = null;
            FreeProfile(profile);
        }
        public void FirewallUnauthorizeApplication(string imageFileName)
        {
            INetFwProfile profile = SetProfile();

            // Removes the authorized application entry whose image file name matches
            // imageFileName.
            profile.AuthorizedApplications.Remove(imageFileName);

            FreeProfile(profile);
        }

        /// <summary>
        /// Each call creates a new firewall manager COM object and returns the current profile of
        /// its local policy, without keeping the manager.
        /// </summary>
        protected INetFwProfile SetProfile()
        {
            INetFwMgr manager = (INetFwMgr)getInstance("INetFwMgr");
            return manager.LocalPolicy.CurrentProfile;
        }
        /// <summary>
        /// ReleaseComObject lowers the reference count of the runtime callable wrapper, so the
        /// profile should not be used after this call.
        /// </summary>
        protected void FreeProfile(INetFwProfile profile)
        {
            Marshal.ReleaseComObject(profile);
        }

        /// <summary>
        /// Maps a short name to a fixed CLSID, resolves the COM type and creates an instance of it.
        /// Names other than "INetFwMgr", "INetAuthApp" and "INetOpenPort" return null, and callers
        /// cast the result to the matching interface.
        /// </summary>
        protected object getInstance(string typeName)
        {
            if (typeName == "INetFwMgr")
                return Activator.CreateInstance(Type.GetTypeFromCLSID(
                                    new Guid("{304CE942-6E39-40D8-943A-B913C40C9CD4}")));
            else if (typeName == "INetAuthApp")
                return Activator.CreateInstance(Type.GetTypeFromCLSID(
                                    new Guid("{EC9846B3-2762-4A6B-A214-6ACB603462D2}")));
            else if (typeName == "INetOpenPort")
                return Activator.CreateInstance(Type.GetTypeFromCLSID(
                                    new Guid("{0CA545C6-37AD-4A6C-BF92-9F7610067EF5}")));

            return null;
        }
    }
}
