using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
    {
        public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords, paConsoleEngine consoleEngine): base(selectedRecords)
        {
            m_multiComputerResults = new Dictionary<int, List<paRecord>>();
            ConsoleEngine = consoleEngine;
        }

        /// <summary>
        /// The Console system from the Native UI Client
        /// </summary>
        public paConsoleEngine ConsoleEngine {
            get { return m_ConsoleEngine; }
            private set { m_ConsoleEngine = value; }
        }
    }
}
