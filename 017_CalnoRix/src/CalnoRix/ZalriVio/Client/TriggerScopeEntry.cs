/*
 * Wraps a container record together with a flag that says whether subfolders are included, and
 * exposes the record's oGuid as a string folder id.
 */
using CalnoRix.ZalriVio.GARVIDEX.M1.v_06_00.TriggerManagement;
using CalnoRix.ZalriVio.Client.Records;
using System;

namespace CalnoRix.ZalriVio.Client
{
	public class TriggerScopeEntry
	{
		private readonly paTreeContainerEntityRecord _record;
		private readonly bool _includeSubfolders;
		public TriggerScopeEntry(paTreeContainerEntityRecord record, bool includeSubfolders)
		{
			// A null record throws at construction, so FolderId never dereferences null.
			_record = record ?? throw new ArgumentNullException("record");
			_includeSubfolders = includeSubfolders;
		}

		public paTreeContainerEntityRecord Record => _record;

		public string FolderId => Record.oGuid.ToString();

        public bool IncludeSubfolders => _includeSubfolders;
	}
}
