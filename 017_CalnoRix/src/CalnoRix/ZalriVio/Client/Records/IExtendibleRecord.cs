/*
 * Holds a set of auxiliary records with add and remove calls.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
	public interface IExtendibleRecord
	{
		paRecordSet<paAuxilaryRecord> Extenstions { get; }
		void Add(paAuxilaryRecord aux);
		void Remove(paAuxilaryRecord aux);
	}
}
