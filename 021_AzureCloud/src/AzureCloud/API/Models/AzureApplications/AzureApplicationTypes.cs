/*
 * Application and command-line enums, each with Unknown at zero as the default.
 */
namespace AzureCloud.API.Models.AzureApplications
{
    public enum ApplicationType
    {
        Unknown,
        Inbuilt,
        MsixApplication
    }

    public enum CommandLineSetting
    {
        Unknown,
        Allow,
        DoNotAllow,
        Require
    }
}
