/*
 * Maps a machine and a folder path to a resolved folder path string.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.Infrastructure
{
	internal interface IMachineFolderResolver
	{
		string ResolveFolder(MachineDetails machine, string folderPath);
	}
}
