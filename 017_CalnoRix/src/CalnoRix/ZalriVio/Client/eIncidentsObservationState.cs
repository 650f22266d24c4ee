/*
 * States an incident observation moves through, from PendingCreation to Alive, PendingClose,
 * Closed and Disposed.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum eIncidentsObservationState
    {
        PendingCreation,

        Alive,

        PendingClose,

        Closed,

        Disposed

    }
}
