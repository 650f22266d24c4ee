namespace paConsole.UI
{
    /// <summary>
    /// An organization as the organization selection dialog lists it.
    /// </summary>
    public class OrganizationDetails
    {
        public string Name { get; set; }
    }
}
