/*
 * A Computer subtype that adds no members, only a distinct type.
 */
namespace ZalriVio.Horizon.API
{
    public class RDSComputer : Computer
    {
        public RDSComputer()
        { }
    }
}
