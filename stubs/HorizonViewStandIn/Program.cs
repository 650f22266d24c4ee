// Stand-in for a Horizon connection server's View API: runs ViewApiServer over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace HorizonViewStandIn
{
    public static class Program
    {
        /// <summary>HorizonViewStandIn.exe inventory.json port user password domain</summary>
        public static void Main(string[] args)
        {
            var server = new ViewApiServer(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3], args[4]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("View API stand-in at " + server.Address);
            Console.ReadLine();
            server.Stop();
        }
    }
}
