/*
 * Login wizard origins, numbered 0 to 3 from SignUp to BeforeDialog.
 */
namespace paConsole.UI.LoginWizards
{
    public enum FromView
    {
        SignUp, SignIn, SelectOrganization, BeforeDialog
    }
}
