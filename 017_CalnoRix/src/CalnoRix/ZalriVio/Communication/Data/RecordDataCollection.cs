using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Communication.Data
{
    public class RecordDataCollection : Collection<ZalriVioRecordData>
    {
    }
}
