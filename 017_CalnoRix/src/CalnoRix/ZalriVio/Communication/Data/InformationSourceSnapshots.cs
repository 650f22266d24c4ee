using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Communication.Data
{
    public class InformationSourceSnapshots : Collection<ComputerSnapshot>
    {
    }
}
