/*
 * Names a table and holds its counter entries, the middle level between StressModel and
 * CounterStressDescriptorModel.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class TableStressDescriptorModel
    {
        private readonly string _tableName;
        private readonly IReadOnlyCollection<CounterStressDescriptorExModel> _countersStress;

        public string TableName => _tableName;
        public IReadOnlyCollection<CounterStressDescriptorExModel> CountersStress => _countersStress;
    
        public TableStressDescriptorModel(string tableName, IEnumerable<CounterStressDescriptorExModel> countersStress)
        {
            _tableName = tableName;
            // Copied at construction; a null argument stays null.
            _countersStress = countersStress?.ToList();
        }
    }
}
