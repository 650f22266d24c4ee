// Stand-in for a Horizon connection server's REST API: runs HorizonRestServer over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace HorizonRestStandIn
{
    public static class Program
    {
        /// <summary>HorizonRestStandIn.exe inventory.json port user password domain</summary>
        public static void Main(string[] args)
        {
            var server = new HorizonRestServer(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3], args[4]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("Horizon REST stand-in at " + server.Address);
            Console.ReadLine();
            server.Stop();
        }
    }
}
