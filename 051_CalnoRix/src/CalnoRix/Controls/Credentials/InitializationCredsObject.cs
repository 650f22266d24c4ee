/*
 * Holds a user name, domain and password as plain settable strings, set either through the
 * three-argument constructor or one property at a time.
 */
namespace CalnoRix.Controls.Credentials;

public class InitializationCredsObject
{
    public InitializationCredsObject()
    {
    }

    public InitializationCredsObject(string user, string domain, string password)
    {
        User = user;
        Domain = domain;
        Password = password;
    }

    public string User { get; set; }

    public string Domain { get; set; }

    public string Password { get; set; }
}
