/*
 * Holds one expert action's id and display name; ToString returns the name, which may be null.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class VirtualExpertAction
    {
        public VirtualExpertAction()
        { }

        public string SBAId { get; set; }
        public string SBAName { get; set; }
        public override string ToString()
        {
            return this.SBAName;
        }
    }
}
