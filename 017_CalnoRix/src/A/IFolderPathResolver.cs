/*
 * Declares resolving a folder path string for a machine relative to a given root folder.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
	internal interface IFolderPathResolver
	{
		string ResolveFolderPath(MachineDetails machine, string rootFolder);
	}
}
