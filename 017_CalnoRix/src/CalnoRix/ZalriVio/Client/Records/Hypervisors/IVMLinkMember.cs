/*
 * Exposes a member key, MAC addresses, an extension-data check, and events for link property
 * changes and disposal.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public interface IVMLinkMember
    {
        object GetMemberKey();

        MacAddress[] GetMacAddresses();
        bool IsExtensionData();

        event EventHandler LinkPropertiesChanged;
        event EventHandler Disposing;
    }
}
