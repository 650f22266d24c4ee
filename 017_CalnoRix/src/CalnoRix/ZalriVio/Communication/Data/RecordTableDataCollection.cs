using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Communication.Data
{
    public class RecordTableDataCollection : Collection<RecordTableData>
    {
    }
}
