// Stand-in for a XenServer pool master: runs XenServerHost over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace XenServerStandIn
{
    public static class Program
    {
        /// <summary>XenServerStandIn.exe inventory.json port user password</summary>
        public static void Main(string[] args)
        {
            var server = new XenServerHost(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("XenServer stand-in at " + server.BaseAddress);
            Console.ReadLine();
            server.Stop();
        }
    }
}
