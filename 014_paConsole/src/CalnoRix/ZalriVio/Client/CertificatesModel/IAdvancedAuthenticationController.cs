using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Auditing;
using LibUserManagement.DataContracts.Organization;

namespace CalnoRix.ZalriVio.Client.CertificatesModel
{
    /// <summary>
    /// The organization's advanced (certificate) authentication as the console's settings and
    /// monitor screens use it: the mode, the certificate in force, the certificates of the store,
    /// and switching the organization to a certificate with its audit entry.
    /// </summary>
    public interface IAdvancedAuthenticationController
    {
        bool GetAdvancedMode();

        X509Certificate2 GetCurrentCertificate();

        X509Certificate2 GenerateCertificate();

        bool StoreCertificate(X509Certificate2 certificate);

        bool IsUserPermittedToSave();

        string GetNameFromCertificate(string name);

        Dictionary<string, X509Certificate2> ReadCertificatesFromStore();

        ActionAuditLogEntry CreateAuditTransferActivity(bool isReplacing);

        void UpdateAuditTransferActivity(bool applyCertificateSuccess, ActionAuditLogEntry auditEntry);

        void TurnOnAdvancedMode(X509Certificate2 certificate, bool applyCertificateSuccess, ActionAuditLogEntry auditEntry);

        ApplyOrganizationCertificateResponse ApplyOrganizationCertificate(ApplyOrganizationCertificateRequest request);
    }
}
