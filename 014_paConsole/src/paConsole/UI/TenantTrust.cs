/*
 * Walks the user through linking a certificate to an organization. Certificates are read from a
 * store through the authentication manager and shown in a selection dialog. The chosen certificate
 * is sent with the current session to the monitor public cloud session provider to fetch its
 * organizations. The user then picks one of them in a second dialog. A trust is created for that
 * organization and certificate, and its id is stored in Utilities.MspOrgId. Exceptions are logged
 * and not rethrown, so callers learn only what the orgWasFound flag reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using log4net;
using Newtonsoft.Json;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.GalriRa;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
using UserManagement.DataContracts;
using Newtonsoft.Json.Linq;

namespace paConsole.UI
{
    public class TenantTrust
    {
        /// <summary>
        /// Built in the field initializer when the object is constructed, so ServiceDirector must
        /// already hold the IServiceProvider service by then.
        /// </summary>
        private MonitorPublicCloudSessionProvider _monitorPublicCloudSessionProvider = new MonitorPublicCloudSessionProvider(ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine);

        public TenantTrust()
        {
        }

        private static readonly ILog _logger = LogManager.GetLogger("paConsole.UI");

        /// <summary>
        /// orgWasFound starts true and is set false only when the certificate has no organizations.
        /// Cancelling a dialog, a certificate missing from the lookup, or an earlier exception all
        /// leave it true.
        /// </summary>
        public void TreatNewMspUser(out bool orgWasFound)
        {
            orgWasFound = true;
            try
            {
                BindingList<CertificateDetails> certificateDetails;
                var thumbprint2CertificateDictionary =
                    populateCertificateDictionary(out certificateDetails);

                using (CertificateSelectionDialog certificateSelectionDialog =
                    new CertificateSelectionDialog(certificateDetails))
                {
                    // Any result other than OK, such as cancel or close, ends the flow with
                    // nothing changed.
                    if (certificateSelectionDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    if (certificateSelectionDialog.SelectedCertificate == null)
                    {
                        return;
                    }

                    var selectedCertificate = certificateSelectionDialog.SelectedCertificate;

                    X509Certificate2 x509Certificate2;
                    // The dialog holds only CertificateDetails display rows, so the real
                    // certificate is found again by its thumbprint. A missing key or a null value
                    // ends the flow quietly.
                    if (thumbprint2CertificateDictionary != null && thumbprint2CertificateDictionary.TryGetValue(selectedCertificate.Thumbprint, out x509Certificate2) &&
                        x509Certificate2 != null)
                    {

                        UserManagement.DataContracts.OrganizationInfoCollection orgInfoCollection = getOrgs(x509Certificate2);
                        // An empty collection means there is nothing to trust, so the flag is
                        // cleared and the user is told in a message box.
                        if (orgInfoCollection.Count == 0)
                        {
                            orgWasFound = false;
                            openNoOrgsFoundMessage();
                        }
                        else
                        {
                            var organizationDetailsBindingList = convertOrgsToGUI(orgInfoCollection);
                            // selectOrganization returns null on cancel or when no row is chosen.
                            // CreateTrust runs before MspOrgId is set, so if it throws, no id is
                            // stored.
                            var selectedOrgInfo = selectOrganization(organizationDetailsBindingList, orgInfoCollection);
                            if (selectedOrgInfo != null)
                            {
                                trustCer(selectedOrgInfo, x509Certificate2);
                                CalnoRix.ZalriVio.Client.Utilities.MspOrgId = selectedOrgInfo.OrganizationId;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged, and the exception is swallowed
                // here.
                _logger.Error("Error occurred at function=TreatNewMspUser. message=" + ex.Message + ", stackTrace=" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the thumbprint-keyed certificates. Through the out parameter, it also returns a
        /// display list built from the same certificates.
        /// </summary>
        private Dictionary<string, X509Certificate2> populateCertificateDictionary(out BindingList<CertificateDetails> certificateDetails)
        {
            // Cast to the concrete AdvancedAuthenticationManager because ReadCertificatesFromStore
            // and GetNameFromCertificate are called on that type.
            var controller = ServiceDirector.GetService<IAdvancedAuthenticationController>() as AdvancedAuthenticationManager;
            var thumbprint2Certificate = controller.ReadCertificatesFromStore();

            certificateDetails = populateBindingListToDisplayCertificates(thumbprint2Certificate, controller);
            return thumbprint2Certificate;
        }

        private UserManagement.DataContracts.OrganizationInfo selectOrganization(BindingList<OrganizationDetails> organizationDetails, OrganizationInfoCollection orgInfoCollections)
        {
            using (NewMspUserOrganizationSelectionDialog newMspUserOrganizationSelectionDialog = new NewMspUserOrganizationSelectionDialog(organizationDetails))
            {
                if (newMspUserOrganizationSelectionDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                if (newMspUserOrganizationSelectionDialog.SelectedOrganization == null)
                {
                    return null;
                }

                var selectedOrganizationDetails = newMspUserOrganizationSelectionDialog.SelectedOrganization;
                // The GUI rows carry only names, so the organization is matched back by
                // OrganizationName. If names repeat, the first match wins, and if none matches the
                // result is null.
                return orgInfoCollections.FirstOrDefault<UserManagement.DataContracts.OrganizationInfo>(org => org.OrganizationName == selectedOrganizationDetails.Name);
            }
        }

        private static void openNoOrgsFoundMessage()
        {
            string message = @"No ZalriVio organizations to associate were found";
            MessageBoxWithState.Show(new MessageBoxProperties() { Message = message, MessageBoxButtons = MessageBoxButtons.OK, ShowCheckBox = false });
        }

        private OrganizationInfoCollection getOrgs(X509Certificate2 x509Certificate2)
        {
            // The session provider's current session is passed along with the certificate to look
            // up its organizations.
            var zalriVioSession = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
            return _monitorPublicCloudSessionProvider.GetOrgsByCertificate(x509Certificate2, zalriVioSession);
        }

        private void trustCer(UserManagement.DataContracts.OrganizationInfo org, X509Certificate2 x509Certificate2)
        {
            // Environment info from the static GetEnvironmentInfo goes with the organization and
            // certificate into CreateTrust.
            UserManagement.DataContracts.EnvironmentInfo environmentInfo = UserManagement.DataContracts.EnvironmentInfo.GetEnvironmentInfo();
            _monitorPublicCloudSessionProvider.CreateTrust(org, environmentInfo, x509Certificate2);
        }

        /// <summary>
        /// Adds one row per dictionary entry, in enumeration order. The issuer and subject
        /// distinguished names are reduced to names through GetNameFromCertificate, and an empty
        /// dictionary gives an empty list.
        /// </summary>
        private BindingList<CertificateDetails> populateBindingListToDisplayCertificates(Dictionary<string, X509Certificate2> thumbprints2Certificates, AdvancedAuthenticationManager manager)
        {
            BindingList<CertificateDetails> certificates = new BindingList<CertificateDetails>();

            foreach (KeyValuePair<string, X509Certificate2> thumbprints2CertificateKV in thumbprints2Certificates)
            {
                X509Certificate2 cert = thumbprints2CertificateKV.Value;
                CertificateDetails certificateDetails = new CertificateDetails
                {
                    Name = cert.FriendlyName,
                    IssuedBy = manager.GetNameFromCertificate(cert.Issuer),
                    IssuedFor = manager.GetNameFromCertificate(cert.Subject),
                    IssuedDate = cert.GetEffectiveDateString(),
                    Thumbprint = cert.Thumbprint
                };

                certificates.Add(certificateDetails);
            }

            return certificates;
        }

        /// <summary>
        /// Only each organization's name is copied into the GUI list, which is why
        /// selectOrganization has to match back by name.
        /// </summary>
        private BindingList<OrganizationDetails> convertOrgsToGUI(OrganizationInfoCollection orgInfoCollection)
        {
            BindingList<OrganizationDetails> organizationDetailsBindingList = new BindingList<OrganizationDetails>();
            foreach (OrganizationInfo organizationInfo in orgInfoCollection)
            {
                var organizationDetails = new OrganizationDetails { Name = organizationInfo.OrganizationName };
                organizationDetailsBindingList.Add(organizationDetails);
            }

            return organizationDetailsBindingList;
        }
    }
}
