// Namespace of the View API SDK that the gateway-less provider imports; nothing of it is named there.
namespace VMware.Vdi.SDK.Schema.V2.Inventory.Pod
{
}
