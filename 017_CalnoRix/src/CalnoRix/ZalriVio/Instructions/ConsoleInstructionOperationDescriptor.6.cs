using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
    {
        public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords, paConsoleEngine consoleEngine) :
            base(selectedRecords)
        {
            RecordsToConsole = new Dictionary<int, List<paRecord>>();
            ConsoleEngine = consoleEngine;
        }

        public paConsoleEngine ConsoleEngine { get; private set; }
    }
}
