using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
    {
        public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords, paConsoleEngine consoleEngine) : base(selectedRecords)
        {
            L = new Dictionary<int, List<paRecord>>();
            ConsoleEngine = consoleEngine;
        }

        public paConsoleEngine ConsoleEngine
        {
            get { return H; }
            private set { H = value; }
        }
    }
}
