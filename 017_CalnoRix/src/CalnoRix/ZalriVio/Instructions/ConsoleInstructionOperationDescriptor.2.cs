using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
    {
        public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords, paConsoleEngine consoleEngine) : base(selectedRecords)
        {
            H = new Dictionary<int, List<paRecord>>();
            ConsoleEngine = consoleEngine;
        }


        public paConsoleEngine ConsoleEngine
        {
            get { return R; }
            private set { R = value; }
        }
    }
}
