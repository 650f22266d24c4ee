/*
 * Plain holder for one record's string identifier, read and written freely.
 */
namespace HorizonDataServices
{
    internal class IdentityRecord
    {
        public string Id { get; set; }
    }
}
