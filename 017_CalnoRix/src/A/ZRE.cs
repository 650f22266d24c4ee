/*
 * Chooses which of a request's candidate folders to remove for one extension. A folder is chosen
 * if it holds any machine being removed, or if it holds none of the candidate machines. Membership
 * is tested by comparing each machine path against the folder's NameOrPath through
 * Utils.RecordBelongsToPath. Each chosen folder is logged with the extension name attached, and
 * the list is returned wrapped in NRE.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using ZalriVio.PowerShell.Configuration;
using System.Linq;

namespace A
{
	internal class ZRE : QSE<ZRE.NRE>
	{
		public ZRE(ZRE.MRE request)
		{
			// The property is supplied through a delegate, so the extension name is read from
			// _request when a message is logged; _request is assigned before GetResult can log
			// anything.
			this._logger = new ZSE(TSE.I, MSE.N, new Func<KeyValuePair<string, string>>[]
			{
				new Func<KeyValuePair<string, string>>(this.GetExtensionNameProperty)
			});
			this._request = request;
		}

		private readonly WSE _logger;

		private ZRE.MRE _request { get; set; }

		public ZRE.NRE GetResult()
		{
			// All three request lists are enumerated here, so a null list makes the LINQ calls
			// throw.
			List<string> machinesToBeRemoved = (from c in this._request.MachinesToRemove
			select c.Path).ToList<string>();
			List<string> machineCandidatesToRemove = (from c in this._request.MachineCandidatesToRemove
			select c.Path).ToList<string>();
			// Example: folder F, no machines to remove, candidates [M1] with M1 outside F, so F is
			// chosen; if candidate M2 lies under F, F is kept. An empty candidate list chooses
			// every folder.
			List<ObjectDescriptor> foldersToRemove = (from f in this._request.FoldersToRemove
			where ZRE.ContainsAnyMachine(f, machinesToBeRemoved) || ZRE.ContainsNoMachine(f, machineCandidatesToRemove)
			select f).ToList<ObjectDescriptor>();
			this.LogFoldersToRemove(foldersToRemove);
			return this.CreateResult(foldersToRemove);
		}

		private static bool ContainsNoMachine(ObjectDescriptor folder, List<string> machinePaths)
		{
			return !ZRE.ContainsAnyMachine(folder, machinePaths);
		}

		private static bool ContainsAnyMachine(ObjectDescriptor folder, List<string> machinePaths)
		{
			return machinePaths.Any((string path) => Utils.RecordBelongsToPath(path, folder.NameOrPath));
		}

		private ZRE.NRE CreateResult(List<ObjectDescriptor> foldersToRemove)
		{
			return new ZRE.NRE
			{
				FoldersToRemove = foldersToRemove
			};
		}

		/// <summary>
		/// One warning-free info line per chosen folder; an empty list logs nothing.
		/// </summary>
		private void LogFoldersToRemove(List<ObjectDescriptor> foldersToRemove)
		{
			foldersToRemove.Select(delegate(ObjectDescriptor f)
			{
				return string.Concat(new string[]
				{
					"Folder '",
					f.NameOrPath,
					"' will be removed since it has no existing machines in it."
				});
			}).ForEach(new Action<string>(this._logger.U));
		}

		private KeyValuePair<string, string> GetExtensionNameProperty()
		{
			return new KeyValuePair<string, string>(TSE.YSE.K, this._request.ExtensionConfig.ExtensionName);
		}

		/// <summary>
		/// Input for GetResult: machine lists supply paths, FoldersToRemove supplies candidates,
		/// ExtensionConfig supplies the logged name.
		/// </summary>
		public class MRE
		{
			public MRE()
			{
			}

			public List<ComputerDetails> MachinesToRemove { get; set; }

			public List<ComputerDetails> MachineCandidatesToRemove { get; set; }

			public List<ObjectDescriptor> FoldersToRemove { get; set; }

			public FolderTreeExtensionConfig ExtensionConfig { get; set; }
		}

		public class NRE
		{
			public NRE()
			{
			}

			public List<ObjectDescriptor> FoldersToRemove { get; set; }
		}
	}
}
