/*
 * Enumerates reasons given for having no computers, ending with MyOwnReson.
 */
namespace UserManagement.DataContracts
{
    public enum ReasonsForNoComputers
    {
        ZalriVioNotForMe,
        NoAdministrativeRights,
        ErrorsOnDeployingAgents,
        DeployLater,
        MyOwnReson
    }
}
