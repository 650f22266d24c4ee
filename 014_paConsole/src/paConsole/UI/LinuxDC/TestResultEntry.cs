/*
 * Pairs a machine's LinuxRecordSource, whose settings URL becomes the target of the test command,
 * with a TestDone flag that starts false and is later set from the test state's
 * FinalResultReported. OnTestsDone fires only when every entry's flag is true.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.LinuxDC;

namespace paConsole.UI.LinuxDC
{
    internal class TestResultEntry
    {
        private LinuxRecordSource myLinuxRecordSource;

        private bool myTestDone;

        public TestResultEntry(LinuxRecordSource linuxRecordSource)
        {
            LinuxRecordSource = linuxRecordSource;
            TestDone = false;
        }
        public LinuxRecordSource LinuxRecordSource
        {
            get
            {
                return myLinuxRecordSource;
            }
            private set
            {
                myLinuxRecordSource = value;
            }
        }


        public bool TestDone
        {
            get
            {
                return myTestDone;
            }
            set
            {
                myTestDone = value;
            }
        }
    }
}
