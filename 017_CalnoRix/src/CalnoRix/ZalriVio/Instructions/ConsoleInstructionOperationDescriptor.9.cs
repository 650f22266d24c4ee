using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
    {
        public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords, paConsoleEngine consoleEngine) : base(selectedRecords)
        {
            this.RecordsByType = new Dictionary<int, List<paRecord>>();
            this.ConsoleEngine = consoleEngine;
        }

        public paConsoleEngine ConsoleEngine { get; private set; }
    }
}
