/*
 * Asynchronously applies a list of FolderTreeExtensionConfig entries; the returned Task signals
 * completion.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace paClient.Core.Infrastructure
{
	internal interface IFolderTreeExtensionsUpdater
	{
		Task UpdateAsync(List<FolderTreeExtensionConfig> configs);
	}
}
