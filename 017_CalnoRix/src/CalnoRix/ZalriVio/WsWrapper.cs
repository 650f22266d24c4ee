/*
 * Base type for service wrappers that hold an address and report whether they can connect.
 */
namespace CalnoRix.ZalriVio
{
    public abstract class WsWrapper
    {
        public WsWrapper()
        {
        }

        public WsWrapper(string address)
        {
            Address = address;
        }

        public string Address { get; set; }

        public abstract bool CheckConnection();
    }
}
