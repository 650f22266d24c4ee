// Stand-in for the Azure endpoints the Azure accessor calls (see AzureServer): runs the server on
// the inventory file and port given until Enter is pressed.
using System;

namespace AzureStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: AzureStandIn.exe inventory.json PORT [IDENTITYHEADER] [USERASSIGNEDCLIENTID...]");
                return 2;
            }

            using (var server = AzureServer.FromFile(args[0], int.Parse(args[1])))
            {
                if (args.Length > 2) server.IdentityHeader = args[2];
                server.UserAssignedClientIds.UnionWith(System.Linq.Enumerable.Skip(args, 3));
                server.Start();
                Console.WriteLine($"Azure stand-in on {server.BaseUrl}: IDENTITY_ENDPOINT={server.IdentityEndpoint} IDENTITY_HEADER={server.IdentityHeader}");
                Console.ReadLine();
            }

            return 0;
        }
    }
}
