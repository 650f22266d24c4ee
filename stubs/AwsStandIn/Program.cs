// Stand-in for the AWS endpoints: runs AwsServer over an inventory file until Enter.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace AwsStandIn
{
    public static class Program
    {
        /// <summary>AwsStandIn.exe inventory.json port accessKey secretKey</summary>
        public static void Main(string[] args)
        {
            var server = new AwsServer(JObject.Parse(File.ReadAllText(args[0])), args[2], args[3]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("AWS stand-in at " + server.BaseAddress);
            Console.ReadLine();
            server.Stop();
        }
    }
}
