/*
 * Names two choices, Enable and MaintenanceMode, that a delivery-group change can take.
 */
namespace ObviNex.API.Clients
{
    public enum ChangeDGOption {
        Enable, MaintenanceMode
    }
}
