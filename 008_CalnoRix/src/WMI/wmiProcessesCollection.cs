/*
 * Stores wmiProcess objects in a CollectionBase list, exposing typed Add and Remove and a
 * read-only integer indexer that casts each item back.
 */
namespace CalnoRix.WMI
{
	public class wmiProcessesCollection : System.Collections.CollectionBase
	{
		public wmiProcessesCollection()
		{
		}
		public void Add(wmiProcess oProc)
		{
			int i = List.Add(oProc);
		}
		public void Remove(wmiProcess oProc)
		{
			List.Remove(oProc);
		}
		public wmiProcess this[int index] 
		{
			get
			{
				return (wmiProcess) List[index];
			}
		}
	}
}
