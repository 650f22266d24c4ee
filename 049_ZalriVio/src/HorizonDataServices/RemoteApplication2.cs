/*
 * Holds the identifier and display name for a remote application.
 */
namespace HorizonDataServices
{
    internal class RemoteApplication2
    {
        #region Properties

        public string RemoteApplicationId { get; set; }

        public string Name { get; set; }

        #endregion // Properties
    }
}
