/*
 * Login progress states from Started 0 to EndedWithSuccess 4.
 */
namespace paConsole.UI.LoginWizards
{
    public enum LoginStatus
    {
        Started,
        Renewed,
        CertificateQuery,
        EndedWithFailure,
        EndedWithSuccess
    }
}
