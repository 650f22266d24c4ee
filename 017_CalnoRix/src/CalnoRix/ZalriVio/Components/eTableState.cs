/*
 * Enum of Idle and Busy; an unset eTableState field reads as Idle.
 */
namespace CalnoRix.ZalriVio.Components
{
    public enum eTableState
    {
        Idle,
        Busy
    }
} 
