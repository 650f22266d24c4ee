/*
 * Turns a stored script action id into a display name for audit output, looking in the local
 * collection and then the cloud repository.
 */
using System;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Core.Auditing;


namespace CalnoRix.ZalriVio.Client.Config
{
	public class SBAIdTranslator : AuditValTranslator, ISBATranslator
	{
		private ZalriVioStore _store;

		public SBAIdTranslator(ZalriVioStore store) : base(null)
		{
			_store = store;
	   }

		/// <summary>
		/// Tries local first, then cloud. Any unknown id, or any exception such as from a null
		/// value, yields an empty string.
		/// </summary>
		public override object GetVal(object val)
		{
			try
			{
				var id = val.ToString();
				if (_store.SBACollection.ContainsKey(id)) // sba is local
				{
					return _store.SBACollection[id].LatestVersion.SBADescriptor.Name;
				}

				if (_store.CloudRepository.Contains(id)) // sba is from cloud
				{
					return _store.CloudRepository[id].Name;
				}

				return String.Empty;
			}
			catch
			{
				return String.Empty;
			}
	    }
	}
}
