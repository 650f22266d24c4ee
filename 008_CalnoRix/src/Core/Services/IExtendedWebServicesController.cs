namespace CalnoRix.Core.Services
{
    /// <summary>
    /// The web services controller as the program registers it with ServiceDirector.
    /// </summary>
    public interface IExtendedWebServicesController : IWebServicesController
    {
    }
}
