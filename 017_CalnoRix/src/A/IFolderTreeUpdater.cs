/*
 * Declares applying a folder tree configuration and removing a folder by its path.
 */
using CalnoRix.ZalriVio.Client;

namespace A
{
	internal interface IFolderTreeUpdater
	{
		void ApplyConfiguration(cuFolderTreeConfiguration configuration);

		void RemoveFolder(string folderPath);
	}
}
