// Stand-in for a Nutanix Prism gateway: runs PrismServer over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace PrismStandIn
{
    public static class Program
    {
        /// <summary>PrismStandIn.exe inventory.json port user password</summary>
        public static void Main(string[] args)
        {
            var server = new PrismServer(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("Prism stand-in at " + server.BaseAddress);
            Console.ReadLine();
            server.Stop();
        }
    }
}
