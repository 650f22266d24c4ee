/*
 * Pairs an id with a name as a plain, settable data holder.
 */
namespace HorizonDataServices
{
    internal class NamedReference
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public NamedReference() { }
    }
}
