using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
   public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
   {
      #region Constructors ======================================================

      public ConsoleInstructionOperationDescriptor(IEnumerable<CalnoRix.ZalriVio.Client.Records.paRecord> selectedRecords, CalnoRix.ZalriVio.Client.paConsoleEngine consoleEngine)
         : base(selectedRecords)
      {
         NativeMachinesPerConsoleID = new Dictionary<int, List<CalnoRix.ZalriVio.Client.Records.paRecord>>();
         ConsoleEngine = consoleEngine;
      }

      #endregion

      public CalnoRix.ZalriVio.Client.paConsoleEngine ConsoleEngine { get; private set; }
   }
}
