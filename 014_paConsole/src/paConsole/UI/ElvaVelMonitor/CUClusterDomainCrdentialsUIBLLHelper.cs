/*
 * Backs the domain credentials UI with checks. It validates a domain identity, turns a key chain
 * item's credential check into a success flag plus error text, and reports whether the public
 * folder tree configuration holds any extension connections.
 */
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;
using System;
using System.Text;
using System.Threading;

namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterDomainCrdentialsUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterDomainCrdentialsUIBLLHelper
    {
        public CUClusterDomainCrdentialsUIBLLHelper(CalnoRix.ZalriVio.Client.paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }

        // ICUClusterDomainCrdentialsUIBLLHelper Members
        void ICUClusterDomainCrdentialsUIBLLHelper.ValidatePrimaryDomainIdentity(MonitorDomainIdentity domainIdentity)
        {
            domainIdentity.ValidateDomainIdentity();
            // Adds a fixed one-second pause after the identity's own validation, so each call
            // takes at least that long.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Never throws. A missing item or a failed check becomes an inner exception, which is
        /// rewrapped with a header and detail lines and then caught by the outer handler. That
        /// handler puts its recursive text in error and leaves the result false. On success error
        /// stays empty.
        /// </summary>
        bool ICUClusterDomainCrdentialsUIBLLHelper.ValidateMonitorCreds(KeyChainItem item, out string error)
        {
            bool bRes = false;
            error = string.Empty;
            try
            {
                try
                {
                    // 1) Check that Item is not empty
                    if (item == null)
                    {
                        throw new Exception("Creds are missing");
                    }                   
                    // 2) If not local account need to check using the CredentialsCache
                    if (item.UserDomain != "." && !CredentialsCache.ValidateNow(item.Creds))
                    {
                        // Reached only for non-local accounts. A UserDomain of "." skips
                        // CredentialsCache validation entirely, so a local account passes once the
                        // item exists.
                        throw new Exception("Credential validation failed");
                    }
                }
                catch (Exception exi)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.AppendLine("Validate Credentials failed.");
                    sb.AppendLine(CalnoRix.General.sxDebug.GetRecursiveException(exi));
                    // A domain-not-found validation failure gets extra lines saying that local
                    // users cannot be validated.
                    if (exi is CalnoRix.Security.CredentialValidationException
                        && ((CalnoRix.Security.CredentialValidationException)exi).DomainNotFountError)
                    {
                        sb.AppendLine("Local users can not be validated.");
                        sb.AppendLine("DomainNotFountError exception was thrown");
                    }
                   
                    throw new Exception(sb.ToString());
                }
                bRes = true;
            }
            catch (Exception ExCreds)
            {
                error = CalnoRix.General.sxDebug.GetRecursiveException(ExCreds);
            }
            return bRes;
        }

        bool ICUClusterDomainCrdentialsUIBLLHelper.HasExtensionConnections
        {
            get
            {
                try
                {
                    if (this.ConsoleEngine == null)
                        return false;
                    var foldTreeConfig = this.ConsoleEngine.PublicConfiguration.PublicConfig.FolderTree;
                    // True if any of the four connection counts is positive. A missing
                    // configuration object along the way is caught and reported as false rather
                    // than thrown.
                    return foldTreeConfig.HypervisorsCount > 0
                        || foldTreeConfig.XDSitesCount > 0 || foldTreeConfig.NetScalerConnectionCount > 0 || foldTreeConfig.AwsConnectionCount > 0;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
