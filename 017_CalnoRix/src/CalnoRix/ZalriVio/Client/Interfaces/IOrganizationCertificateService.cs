/*
 * Contract with one request/response call that applies an organization certificate.
 */
using LibUserManagement.DataContracts.Organization;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IOrganizationCertificateService
    {        
       ApplyOrganizationCertificateResponse ApplyOrganizationCertificate(ApplyOrganizationCertificateRequest request);
    }
}
