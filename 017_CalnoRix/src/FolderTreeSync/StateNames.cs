/*
 * Supplies state labels as strings: two come from TaskStatus member names and one is a literal.
 */
using System.Threading.Tasks;

namespace FolderTreeSync
{
	internal static class StateNames
	{
		public static string Created => TaskStatus.Created.ToString();

		public static string Faulted => TaskStatus.Faulted.ToString();
		public static string Disposed => "Disposed";
	}
}
