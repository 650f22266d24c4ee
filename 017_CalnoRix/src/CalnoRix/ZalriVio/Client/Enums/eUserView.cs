/*
 * Eleven user views numbered 0 to 10 in declaration order. Computers is the default.
 */
namespace CalnoRix.ZalriVio.Client.Enums
{
    public enum eUserView
    {
        Computers,
        RDP,
        Settings,
        Actions,
        Events,
        Login,
        AddComputers,
        Controllers,
        SecurityPolicy,
        Incidents,
        SBA
    }
}
