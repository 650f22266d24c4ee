/*
 * Records why a domain could not be reached, as a message that includes the full exception chain.
 * HasError is derived only from the stored message, so the object shows an error once
 * SetConnectivityError has run or Error has been set directly.
 */
using System;
using System.Security;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using CalnoRix.General;
using CalnoRix.Net;
using CalnoRix.DS;
using CalnoRix.ZalriVio.Common;
using ZalriVio.Unlicensed.PA;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Net.Sockets;
using ZalriVio.Common.Enums;
using LogLevel = SyslogNet.Client.Severity;
using Facility = SyslogNet.Client.Facility;

namespace CalnoRix.ZalriVio.Login
{
    public class DomainConnectivityError
    {
        public DomainConnectivityError()
        {

        }

        public string Error { get; set; }
        /// <summary>
        /// Nothing in this class reads or sets this flag; it only travels with the error.
        /// </summary>
        public bool IsAccountDomainMember { get; set; }

        /// <summary>
        /// With a domain, the message names its DNS name; with a null domain, it uses a generic
        /// user-domain message. In both cases the recursive exception text follows on a new line.
        /// </summary>
        public void SetConnectivityError(dsDomain dom, Exception exp)
        {
            if (dom != null)
            {
                Error = string.Format("Domain {0} seems to be unavailble.\r\n{1}", dom.sDNSName, sxDebug.GetRecursiveException(exp));
            }
            else
            {
                Error = string.Format("Unable to access user domain.\r\n{0}", sxDebug.GetRecursiveException(exp));
            }
        }

        /// <summary>
        /// This is true for any non-empty Error text, whichever path set it.
        /// </summary>
        public bool HasError { get { return string.IsNullOrEmpty(Error) == false; } }
    }
}
