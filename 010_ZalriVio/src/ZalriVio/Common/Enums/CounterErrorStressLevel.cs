/*
 * Three stress colours valued 0 to 2; the six later names only alias them.
 */
namespace ZalriVio.Common.Enums
{
    public enum CounterErrorStressLevel
    {
        Green,
        Yellow,
        Red,
        OK = Green,
        Bad = Red,
        NoStress = Green,
        MidStress = Yellow,
        HighStress = Red
    }
}
