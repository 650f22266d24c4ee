using CalnoRix.ZalriVio.Client.UserControlSupport;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    /// <summary>
    /// Holds no state or members.
    /// </summary>
    public class DBRecordEventsCollection 
    {
        public DBRecordEventsCollection()
        { 
        }
    }
}
