/*
 * Defines the sort order for tree records and the event data passed between repository tree views
 * and their handlers. The comparer only forwards to a shared helper, so the order itself is set
 * there. The event argument classes are mutable property bags that handlers read and, for image
 * indexes, write back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.TreeViews
{
	public class paRecordComparer : IComparer<paRecord>
	{
		public paRecordComparer() { }

		/// <summary>
		/// The sign of the result, and how nulls are treated, come entirely from
		/// CommonFolderUtils.CompareRepositoryRecords.
		/// </summary>
		public int Compare(paRecord x, paRecord y)
		{
			return CommonFolderUtils.CompareRepositoryRecords(x, y);
		}
	}

	public class AddFolderRequestEvenArgs : EventArgs
	{
		private paFolderRecord _oParent = null;
		private string _sNewName = null;

		public AddFolderRequestEvenArgs() { }
		/// <summary>
		/// Neither value is checked, so a null parent or name is stored as given.
		/// </summary>
		public AddFolderRequestEvenArgs(paFolderRecord oParentFolder, string sNewName)
		{
			this.ParentFolder = oParentFolder;
			this.NewName = sNewName;
		}

		public paFolderRecord ParentFolder { get => _oParent; set => _oParent = value; }
		public string NewName { get => _sNewName; set => _sNewName = value; }
	}

	public class RepositoryTreeChangedEventArgs : EventArgs
	{
		private TreeNode _oNode = null;
		private paRepositoryRecord _oRecord = null;
		private bool _bInitialTreeBuild = false;

		public RepositoryTreeChangedEventArgs() { }

		public TreeNode Node { get => _oNode; set => _oNode = value; }
		public paRepositoryRecord Record { get => _oRecord; set => _oRecord = value; }
		/// <summary>
		/// The raiser sets this to mark changes made while the tree is first being built.
		/// </summary>
		public bool IsInitialTreeBuild { get => _bInitialTreeBuild; set => _bInitialTreeBuild = value; }
	}
	public class RecordImageIndexEventArgs : EventArgs
	{
		paRepositoryRecord _oRecord = null;
		private bool _bHandled = false;
		private int _nImageIndex = 0;
		public RecordImageIndexEventArgs(paRepositoryRecord r)
		{
			this.Record = r;
		}
		public paRepositoryRecord Record { get => _oRecord; set => _oRecord = value; }
		/// <summary>
		/// Handlers set this together with ImageIndex. If no handler does, ImageIndex keeps its
		/// default of 0.
		/// </summary>
		public bool Handled { get => _bHandled; set => _bHandled = value; }
		public int ImageIndex { get => _nImageIndex; set => _nImageIndex = value; }
	}

}
