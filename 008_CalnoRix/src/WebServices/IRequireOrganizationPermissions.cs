namespace CalnoRix.WebServices
{
    /// <summary>
    /// Marks a SOAP client whose calls need a security token associated with an organization.
    /// </summary>
    public interface IRequireOrganizationPermissions
    {
    }
}
