/*
 * Pairs an identifier with a server address for one endpoint, each held in a private field behind
 * a plain property; both start null.
 */
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API
{
    public class EndPointInfo
    {
        private string myid;
        public string Id
        {
            get { return myid; }
            set { myid = value; }
        }

        private string myserverAddress;
        public string ServerAddress
        {
            get { return myserverAddress; }
            set { myserverAddress = value; }
        }

        public EndPointInfo() { }
    }
}
