/*
 * Manages the certificate used for advanced authentication: it generates, stores and reads
 * certificates in the LocalMachine "My" store, ties the chosen one to the current session's
 * organization, and writes audit entries around that switch. The usual flow is
 * CreateAuditTransferActivity, which logs an Initialized entry, then ApplyOrganizationCertificate,
 * which fills user, organization and NT account hash from the session before calling the
 * certificate service, then TurnOnAdvancedMode with the outcome, which records the thumbprint and
 * re-logs the same entry as Success or Failure. Certificate lookups rebuild a thumbprint-keyed
 * dictionary from the store on every read. The static members run apart from any session: they
 * import a certificate file, record its thumbprint under HKEY_USERS, and check a file's
 * Authenticode signature.
 */
using Auditing;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using log4net;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Security.Certificate;
using CalnoRix.ZalriVio.TraceLog.enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using LibUserManagement.DataContracts.Organization;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.CertificatesModel
{
    /// <summary>
    /// AdvancedAuthenticationManager - the manager  for the advanced authentication mode implemention
    /// </summary>
    public class AdvancedAuthenticationManager : IAdvancedAuthenticationController
    {
        /// <summary>
        /// Key size in bits, passed to CertificateManager together with SignatureAlgorithm when a
        /// new certificate is generated.
        /// </summary>
        private const int RSAKeyLength = 2048;
        private const string SignatureAlgorithm = "SHA256WithRSA";
        private const string CertificateSubjectPrefix = "zalriviocert";
        /// <summary>
        /// Distinguished-name markers that GetNameFromCertificate uses to cut the common name out
        /// of a subject string.
        /// </summary>
        private const string CnText = "CN=";
        private const string OText = "O=";
        /// <summary>
        /// Name of the registry value that holds the imported certificate's thumbprint under
        /// s_RegistryPath.
        /// </summary>
        private const string AdvancedModeCertificate = "AdvancedModeCertificate";

        private static readonly ILog s_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Interpolates a const, which is fixed at compile time, so this initializer does not
        /// depend on the const being declared below it.
        /// </summary>
        private static readonly string s_RegistryPath = $@"{c_DefaultLocalSystemSid}\Software\CalnoRix\ZalriVio\MonitorSvc";
        
        private const string c_DefaultLocalSystemSid = "S-1-5-20";
        
        /// <summary>
        /// Cache keyed by thumbprint; it stays null until the first successful store read and is
        /// cleared and rebuilt on every read of Certificates.
        /// </summary>
        private Dictionary<string, X509Certificate2> m_Certificates = null;
        private readonly IZalriVioSessionProvider m_ZalriVioSessionProvider;
        private readonly IOrganizationCertificateService m_OrganizationCertificateService;
        private readonly IActionAuditingManager m_AuditingManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="zalriVioSessionProvider"></param>
        /// <param name="organizationCertificateService"></param>
        /// <param name="auditingManager"></param>
        public AdvancedAuthenticationManager(IZalriVioSessionProvider zalriVioSessionProvider,
                                             IOrganizationCertificateService organizationCertificateService,
                                             IActionAuditingManager auditingManager)
        {
            // The dependencies are stored without null checks, so a null one only fails when a
            // method first uses it.
            m_ZalriVioSessionProvider = zalriVioSessionProvider;
            m_OrganizationCertificateService = organizationCertificateService;
            m_AuditingManager = auditingManager;
        }

        /// <summary>
        /// Get Certificates
        /// </summary>
        public Dictionary<string, X509Certificate2> Certificates
        {
            get
            {
                // Every read goes back to the store, so certificates added or removed since the
                // last call are picked up, at the cost of a full store enumeration each time.
                LoadCertificatesFromStore();
                return m_Certificates;
            }
        }

        /// <summary>
        /// Generate certificate
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 GenerateCertificate()
        {
            // Subject text is the prefix, an underscore and the organization name, e.g.
            // "zalriviocert_Contoso" for organization "Contoso".
            return
                CertificateManager.GenerateCertificate($"{CertificateSubjectPrefix}_{GetOrganizationName()}",
                    SignatureAlgorithm, RSAKeyLength);
        }

        /// <summary>
        /// Store Certificate
        /// </summary>
        /// <returns></returns>
        public bool StoreCertificate(X509Certificate2 certificate)
        {
            // A null certificate returns false without opening the store.
            bool storeCertificateSuccessfully = false;

            if (certificate != null)
            {
                storeCertificateSuccessfully = CertificateManager.StoreCertificate(certificate, StoreName.My,
                    StoreLocation.LocalMachine);
            }

            return storeCertificateSuccessfully;
        }

        /// <summary>
        /// Is User Permitted To Save
        /// </summary>
        /// <returns></returns>
        public bool IsUserPermittedToSave()
        {
            // Checks ReadWrite access on the same store and location that StoreCertificate writes
            // to, so a true result means StoreCertificate can open it for writing.
            return CertificateManager.IsPermittedToDoActionsOnStore(StoreName.My, StoreLocation.LocalMachine,
                OpenFlags.ReadWrite);
        }

        /// <summary>
        /// get the name, in case of/O=
        /// </summary>
        /// <returns></returns>
        public string GetNameFromCertificate(string name)
        {
            // Null or empty input yields an empty string rather than an exception.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            int cnPosition = name.IndexOf(CnText, StringComparison.Ordinal);
            // Keeps everything after the first "CN=", e.g. "CN=zalriviocert_Contoso, O=Contoso"
            // becomes "zalriviocert_Contoso, O=Contoso".
            string result = name.Substring(cnPosition + CnText.Length);

            // When an organization part follows, the text is cut at the first comma, so the
            // example above ends as "zalriviocert_Contoso"; without "O=" the remainder is returned
            // whole.
            if (result.Contains(OText))
            {
                int comma = result.IndexOf(",", StringComparison.Ordinal);
                result = result.Substring(0, comma);
            }

            return result;
        }

        /// <summary>
        /// Read Certificates From Store 
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, X509Certificate2> ReadCertificatesFromStore()
        {
            // Same as the Certificates getter, so each call re-reads the store.
            return Certificates;
        }

        /// <summary>
        /// TurnOn AdvancedMode
        /// </summary>
        public void TurnOnAdvancedMode(X509Certificate2 certificate, bool applyCertificateSuccess, ActionAuditLogEntry auditEntry)
        {
            try
            {
                // The thumbprint is written only into the cached session organization info, and
                // only on success; the audit update below runs in both cases.
                if (applyCertificateSuccess)
                {
                    m_ZalriVioSessionProvider.CurrentSession.OrganizationContext.OrgInfo.CertificateThumbprint =
                        certificate.Thumbprint;
                }
                
                // If certificate is null while applyCertificateSuccess is true, the line above
                // throws and this audit update is skipped, as the exception goes to the catch
                // below.
                UpdateAuditTransferActivity(applyCertificateSuccess, auditEntry);

            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller gets no signal that the mode was not
                // recorded.
                s_Logger.Error($"Error in turning advanced authentication on, error = {ex}");

            }
        }
        /// <summary>
        /// Update Audit Transfer Activity 
        /// </summary>
        /// <param name="applyCertificateSuccess"></param>
        /// <param name="auditEntry"></param>
        public void UpdateAuditTransferActivity(bool applyCertificateSuccess, ActionAuditLogEntry auditEntry)
        {
            try
            {
                // Reuses the entry from CreateAuditTransferActivity, moving its status from
                // Initialized to the final outcome.
                auditEntry.Status = applyCertificateSuccess ? ActionStatus.Success : ActionStatus.Failure;
                
                // The insert result is discarded; any exception is logged and not rethrown.
                var auditResult = m_AuditingManager.InsertLogEntry(auditEntry);
            }
            catch (Exception ex)
            {
                s_Logger.Error($"Error in update to audit the advanced authentication transfer, error = {ex}");

            }
        }

        /// <summary>
        /// CreateAuditTransferActivity
        /// </summary>
        /// <param name="isReplacing"></param>
        /// <returns></returns>
        public ActionAuditLogEntry CreateAuditTransferActivity(bool isReplacing)
        {
            var zalriVioSession = m_ZalriVioSessionProvider.CurrentSession;
            // Null-conditional access here means a missing context gives a null name in the
            // description instead of an exception; CurrentSession itself is still dereferenced
            // directly.
            var loginName =zalriVioSession.SessionContext?.IdentityContext?.AccountContext?.LoginName;
            var organizationName= zalriVioSession.OrganizationContext?.Organization?.OrganizationName;
            
            // The isReplacing flag picks both the audit title and the description text, separating
            // a certificate replacement from a first switch to advanced authentication.
            var auditEntry = isReplacing
                ? AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(),
                    "Advanced authentication mode certificate replace")
                : AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(),
                    "Turn on advanced authentication mode");

            string description = isReplacing
                ? $"user {loginName} has replaced the advanced authentication certificate of organization {organizationName}."
                : $"user {loginName} has switched organization {organizationName} to use advanced authentication.";
            
            auditEntry.Details.Add("Description", description);
                
            // A fresh group id and the Initialized status mark the start of the operation; the
            // returned entry is meant to be passed on to UpdateAuditTransferActivity later.
            auditEntry.GroupId = Guid.NewGuid().ToString();
            auditEntry.Status = ActionStatus.Initialized;

            // The entry is inserted now and inserted again by UpdateAuditTransferActivity, and
            // this result is not checked.
            var auditResult = m_AuditingManager.InsertLogEntry(auditEntry);

            return auditEntry;
        }

        /// <summary>
        /// Get the advanced mode
        /// </summary>
        /// <returns></returns>
        public bool GetAdvancedMode()
        {
            // Defaults to false, so any failure reading the session, such as a null context,
            // reports the mode as off.
            bool advancedMode = false;

            try
            {
                advancedMode = m_ZalriVioSessionProvider.CurrentSession.OrganizationContext.OrgInfo
                    .AdvancedAuthenticationMode;

            }
            catch (Exception ex)
            {
                s_Logger.Error($"Error in get advanced authentication mode, error = {ex}");
            }

            return advancedMode;
        }

        /// <summary>
        /// Get the current certificate
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 GetCurrentCertificate()
        {
            try
            {
                var cachedOrgConfig = m_ZalriVioSessionProvider.CurrentSession.OrganizationContext.OrgInfo;

                // An empty thumbprint in the session means no certificate is selected, and null is
                // returned.
                if (string.IsNullOrEmpty(cachedOrgConfig.CertificateThumbprint) == false)
                {
                    // If the store read returned null, Certificates is null and this throws; the
                    // catch then returns null as well.
                    if (Certificates.TryGetValue(cachedOrgConfig.CertificateThumbprint, out var result))
                    {
                        return result;
                    }

                }

            }
            catch (Exception ex)
            {
                s_Logger.Error($"Error in getting the current certificate, error = {ex}");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetCurrentCertificate but with a caller-supplied thumbprint; it must
        /// match the store's thumbprint string exactly, because the dictionary uses the default
        /// case-sensitive string comparer.
        /// </summary>
        public X509Certificate2 GetSpecificCertificate(string certificateThumbprint)
        {
            try
            {
                if (string.IsNullOrEmpty(certificateThumbprint) == false)
                {
                    if (Certificates.TryGetValue(certificateThumbprint, out var result))
                    {
                        return result;
                    }
                }

            }
            catch (Exception ex)
            {
                s_Logger.Error($"Error in getting the current certificate, error = {ex}");
                return null;
            }

            return null;
        }

        /// <summary>
        /// ApplyOrganizationCertificate
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ApplyOrganizationCertificateResponse ApplyOrganizationCertificate(ApplyOrganizationCertificateRequest request)
        {
            // The request's user, organization and hash fields are overwritten from the current
            // session, so values set by the caller are replaced.
            this.FillCommonProperties(request);

            return m_OrganizationCertificateService.ApplyOrganizationCertificate(request);
        }
        private void FillCommonProperties(ApplyOrganizationCertificateRequest request)
        {
            // These getters dereference the session chain without null checks, so a missing
            // account or organization throws from here.
            request.UserId = this.GetUserId();
            request.OrganizationId = this.GetOrganizationId();
            request.NtAccountHash = this.GetNtAccountHashInfo();
        }
        
        /// <summary>
        /// Get User Id
        /// </summary>
        /// <returns></returns>
        public string GetUserId()
        {
            return m_ZalriVioSessionProvider.CurrentSession.AccountContext.Account.UserId.ToString();
        }

        /// <summary>
        /// get organization id
        /// </summary>
        /// <returns></returns>
        public string GetOrganizationId()
        {
            return m_ZalriVioSessionProvider.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString();
        }
        /// <summary>
        /// get organization name
        /// </summary>
        /// <returns></returns>
        public string GetOrganizationName()
        {
            return m_ZalriVioSessionProvider.CurrentSession.OrganizationContext.Organization.OrganizationName;
        }
        /// <summary>
        /// get NT Account Hash Info
        /// </summary>
        /// <returns></returns>
        public string GetNtAccountHashInfo()
        {
            // Taken from EnvironmentHashInfo rather than from the session.
            return EnvironmentHashInfo.GetEnvironmentHashInfo().NtAccountHash;
        }

        /// <summary>
        /// read certificates
        /// </summary>
        private void LoadCertificatesFromStore()
        {
            // Clearing the old dictionary also empties it for anyone still holding the reference
            // returned earlier by Certificates.
            m_Certificates?.Clear();

            X509Certificate2Collection installedCertificates =
                CertificateManager.ReadAllCertificatesFromStore(StoreName.My, StoreLocation.LocalMachine);

            // On a null collection the method keeps the cleared dictionary, or null if nothing was
            // loaded before.
            if (installedCertificates == null)
            {
                return;
            }

            m_Certificates = new Dictionary<string, X509Certificate2>();

            foreach (X509Certificate2 certificate in installedCertificates)
            {
                // Certificates without a thumbprint cannot be keyed and are skipped.
                if (certificate.Thumbprint == null)
                {
                    continue;
                }

                // When two entries share a thumbprint, the first one found is kept.
                if (m_Certificates.ContainsKey(certificate.Thumbprint) == false)
                {
                    m_Certificates.Add(certificate.Thumbprint, certificate);
                }
            }
        }
        /// <summary>
        /// import Certificate
        /// </summary>
        /// <param name="certificatePath"></param>
        /// <param name="certificatePassword"></param>
        /// <param name="deleteCertificate"></param>
        public static void ImportCertificate(string certificatePath, string certificatePassword, bool deleteCertificate)
        {
            s_Logger.Debug($"Start - ImportCertificate, certificate path = {certificatePath}");

            try
            {
                // Both path checks throw into the catch below, so a bad path is logged and nothing
                // else happens.
                if (string.IsNullOrEmpty(certificatePath))
                {
                    throw new Exception("Certificate path is empty");
                }
                if (File.Exists(certificatePath) == false)
                {
                    throw new Exception($"Path = {certificatePath}, does not exist");
                }

                var x509Certificate = new X509Certificate2();
                // MachineKeySet and PersistKeySet keep the private key in the machine key store
                // beyond this process, and Exportable lets it be exported later.
                x509Certificate.Import(certificatePath, certificatePassword,
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable |
                    X509KeyStorageFlags.PersistKeySet);
               
                // The steps are chained: the store write happens only if the registry write
                // succeeded, and permissions are granted only if the store write succeeded.
                if (WriteAuthenticationModeInRegistry(x509Certificate.Thumbprint))
                {
                    if (CertificateManager.StoreCertificate(x509Certificate, StoreName.My, StoreLocation.LocalMachine))
                    {
                        // Grants the fixed SID, the same one that roots s_RegistryPath, access to
                        // the certificate now held in the store.
                        CertificateManager.GrantCertificatePermissions(x509Certificate.Thumbprint, "S-1-5-20", 
                            StoreName.My, StoreLocation.LocalMachine);
                    }
                }

                // Deletion follows the chain whatever its outcome, but it is skipped when an
                // earlier step threw, because control then jumps to the catch.
                if (deleteCertificate)
                {
                    File.Delete(certificatePath);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; since the method returns void, callers cannot
                // tell whether the import worked.
                s_Logger.Error($"Failed to import certificate.\r\n{ex}");
            }
        }
       
        /// <summary>
        /// WriteAuthenticationModeInRegistry
        /// </summary>
        /// <param name="thumbprint"></param>
        public static bool WriteAuthenticationModeInRegistry(string thumbprint)
        {
            s_Logger.Debug($"Start - WriteAuthenticationModeInRegistry, thumbprint = {thumbprint}");

            try
            {
                // CreateSubKey opens the key or creates it under HKEY_USERS at the path built from
                // the SID constant.
                using (var zalriVioKey = Registry.Users.CreateSubKey(s_RegistryPath))
                {
                    // A null key means no value is written, yet the method still returns true
                    // below.
                    if (zalriVioKey != null)
                    {
                        zalriVioKey.SetValue(AdvancedModeCertificate, thumbprint,
                            RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                s_Logger.Error($"Failed to set authentication mode in registry.\r\n{ex}");
                // Only an exception yields false; it is what ImportCertificate checks before
                // storing the certificate.
                return false;
            }

            return true;
        }

        public static bool IsContorlupConsoleSignatureValid(string path)
        {
            // Stays false, so every path that does not return true explicitly reports an invalid
            // signature.
            bool result = false;
            try
            {
                using (var ps = PowerShell.Create())
                {
                    // Runs the Get-AuthenticodeSignature cmdlet on the given path in a new
                    // PowerShell instance.
                    ps.Commands.AddCommand("Get-AuthenticodeSignature").AddParameter("FilePath", path);
                    var psObject=ps.Invoke();


                    
                    // Any error record from the cmdlet is rethrown and lands in the catch, which
                    // makes the method return false.
                    var errors = ps.Streams.Error.ReadAll();
                    if (errors.Count() > 0)
                    {
                        throw errors.First().Exception;
                    }

                    ps.Stop();

                    // Only the first result wrapping a Signature decides the outcome; when no such
                    // result exists, the loop ends and false is returned.
                    foreach (var item in psObject)
                    {
                        if (!(item?.BaseObject is Signature signature))
                        {
                            continue;
                        }

                        // The checks run in order: status must be Valid, a signer certificate must
                        // exist, its chain must verify, and its subject must contain the exact
                        // quoted common name below.
                        if (signature.Status != SignatureStatus.Valid)
                        {
                            s_Logger.Error($"signature is not valid");
                            return false;
                        }

                        var cert = signature.SignerCertificate;
                        if (cert == null)
                        {
                            s_Logger.Error($"no certificate");
                            return false;
                        }
                        if (!cert.Verify())
                        {
                            s_Logger.Error($"certificate verification failed");
                            return false;
                        }

                        var subject = cert.Subject;

                        // The match is an ordinal substring test on the whole subject, so the CN
                        // text must appear with the same quotes and casing.
                        if (string.IsNullOrEmpty(subject) || !subject.Contains("CN=\"ZalriVio, Inc.\""))
                        {
                            s_Logger.Error($"signature signer is not valid");
                            return false;
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from PowerShell or the checks are logged and turn into a false
                // result.
                s_Logger.Error($"error on get authentication signature, {ex}");
            }
            return result;
        }
    }
}
