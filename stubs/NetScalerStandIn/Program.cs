// Stand-in for a NetScaler appliance: runs NitroHost over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace NetScalerStandIn
{
    public static class Program
    {
        /// <summary>NetScalerStandIn.exe inventory.json port user password</summary>
        public static void Main(string[] args)
        {
            var server = new NitroHost(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("NetScaler stand-in at " + server.Address);
            Console.ReadLine();
            server.Stop();
        }
    }
}
