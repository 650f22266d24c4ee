/*
 * Subclasses cuFileSystemProviderBase for a folder record rather than a machine record, adds no
 * members, and is visible only within its own assembly.
 */
using System.Windows.Forms;
using RecordLib;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;
using CalnoRix.ZalriVio.Client.Records;
using Dashboards.Shared;

namespace FolderTreeSync
{
	internal class FolderFileSystemProvider : cuFileSystemProviderBase
	{
		/// <summary>
		/// The arguments pass to the base constructor in the same order they arrive, unlike the
		/// machine-record subclass.
		/// </summary>
		public FolderFileSystemProvider(FileSystemProviderFactory factory, ProviderDescriptor providerDescriptor, paFolderRecord folder)
			: base(factory, providerDescriptor, folder)
		{
		}
	}
}
