/*
 * Pairs a Linux record source with a flag that records whether its test has run. The source is
 * fixed at construction, while the flag starts false and any caller can set it.
 */
namespace paConsole.UI.Common {
	class LinuxRecordSourceHelperItem {
		private CalnoRix.ZalriVio.LinuxDC.LinuxRecordSource _linuxRecordSource;

		private bool _testDone;


		public LinuxRecordSourceHelperItem( CalnoRix.ZalriVio.LinuxDC.LinuxRecordSource linuxRecordSource ) {
			LinuxRecordSource = linuxRecordSource;
			TestDone = false;
		}

		public CalnoRix.ZalriVio.LinuxDC.LinuxRecordSource LinuxRecordSource {
			get { return _linuxRecordSource; }
			private set { _linuxRecordSource = value; }
		}

		public bool TestDone {
			get { return _testDone; }
			set { _testDone = value; }
		}
	}
}
