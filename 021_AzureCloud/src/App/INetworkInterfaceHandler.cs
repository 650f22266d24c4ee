/*
 * Normalizes a name string, and processes a single network interface.
 */
using System.Net.Http.Headers;
using AzureCloud.API.Models.NetworkInterfaces;

namespace App
{
    internal interface INetworkInterfaceHandler
    {
        string NormalizeName(string name);

        void ProcessNetworkInterface(NetworkInterface networkInterface);
    }
}
