namespace Dashboards.Shared
{
    /// <summary>
    /// The result of a dashboard action on one machine that also carries a value the action
    /// returns (a folder's size, the results of a permissions migration).
    /// </summary>
    public class ActionResultValueEx : ActionResultValue
    {
        public object Value { get; set; }
    }
}
