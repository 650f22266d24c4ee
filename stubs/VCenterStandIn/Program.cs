// Stand-in for a vCenter server: runs VCenterHost over an inventory file until Enter.
using System;

namespace VCenterStandIn
{
    public static class Program
    {
        /// <summary>VCenterStandIn.exe inventory.xml port user password</summary>
        public static void Main(string[] args)
        {
            var server = new VCenterHost(VCenterInventory.Load(args[0]), args[2], args[3]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("vCenter stand-in at " + server.Url);
            Console.ReadLine();
            server.Stop();
        }
    }
}
