
/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public class DBRecordEventsCollection 
    {
        public DBRecordEventsCollection()
        { 
        }
    }
}
