/*
 * Carries an advanced authentication response together with an integer timeout value.
 */
namespace paConsole.UI.LoginWizards
{
    public class CertificateParameters
    {
        public AdvancedAuthenticationResponse AdvancedAuthenticationResponse { get; set; }

        public int Timeout { get; set; }
    }
}
