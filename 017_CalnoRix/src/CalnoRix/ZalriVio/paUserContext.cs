namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The context of the signed-in user for work done on other machines. Made anew after a
    /// relogin (see IncidentsActionsDispatcher).
    /// </summary>
    public class paUserContext
    {
    }
}
