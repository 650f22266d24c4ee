/*
 * Defines the event-argument and result types that carry folder listings, file listings, search
 * hits, test results, action outcomes and provider or folder-size status to listeners, along with
 * a typed thread-pool helper and a cache that expires after a fixed time. Folder and file entries
 * are keyed by path, and each holds one record per ProviderDescriptor so the same item can be
 * compared across providers. Both retrieval event types come in two shapes: one carries a results
 * object, and the other carries path, unique name, success flag and message, leaving the fields of
 * the other shape at their defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.FileMasterShared;

namespace CalnoRix.FileMasterEngine
{

	public class DirectoriesRetrievedEventArgs : EventArgs
	{
		/// <summary>
		/// Only Results is set here; Path, UniqueName and Message stay null and IsSuccess stays
		/// false.
		/// </summary>
		public DirectoriesRetrievedEventArgs( GetFoldersResults results)
		{
			Results = results;
		}

		/// <summary>
		/// In this status form Results stays null, so a listener must check it before reading sub
		/// folders.
		/// </summary>
		public DirectoriesRetrievedEventArgs( string path, string uniqueName, bool isSuccess, string msg )
		{
			Path = path;
			UniqueName = uniqueName;
			IsSuccess = isSuccess;
			Message = msg;
		}

		/// <summary>
		/// Status form without a message.
		/// </summary>
		public DirectoriesRetrievedEventArgs( string path, string uniqueName, bool isSuccess )
			: this( path, uniqueName, isSuccess, null )
		{
		}
		public string  UniqueName { get; set; }
		public string Path { get; set; }
		public GetFoldersResults Results { get; set; }

		public bool IsSuccess { get; set; }
		public string Message { get; set; }
	}

	public class FilesRetrievedEventArgs : EventArgs
	{
		/// <summary>
		/// Only Results is set here; Path, UniqueName and Message stay null and IsSuccess stays
		/// false.
		/// </summary>
		public FilesRetrievedEventArgs( GetFilesResults results )
		{
			Results = results;
		}

		/// <summary>
		/// In this status form Results stays null, so a listener must check it before reading
		/// files.
		/// </summary>
		public FilesRetrievedEventArgs( string path, string uniqueName, bool isSuccess, string msg )
		{
			Path = path;
			UniqueName = uniqueName;
			IsSuccess = isSuccess;
			Message = msg;
		}

		/// <summary>
		/// Status form without a message.
		/// </summary>
		public FilesRetrievedEventArgs( string path, string uniqueName, bool isSuccess )
			: this( path, uniqueName, isSuccess, null )
		{
		}
		public string UniqueName { get; set; }
		public string Path { get; set; }
		public GetFilesResults Results { get; set; }

		public bool IsSuccess { get; set; }
		public string Message { get; set; }
	}

	public class SearchItemFoundEventArgs : EventArgs
	{
		public SearchItemFoundEventArgs(System.Collections.Generic.List<string> results, ProviderDescriptor description)
		{
			Results = results;
			Description = description;
		}
		public ProviderDescriptor Description { get; set; }
		public System.Collections.Generic.List<string> Results { get; set; }
	}


	public class TestFileSystemCompletedEventArgs : EventArgs
	{
		public TestFileSystemCompletedEventArgs(TestFileSystemResults results)
		{
			Results = results;
		}
		public TestFileSystemResults Results { get; set; }
	}


	/// <summary>
	/// A class to hold the folder information of each provider within a directory.
	/// </summary>
	public class EngineFolderInfo
	{
		public EngineFolderInfo()
		{
			// Both constructors create an empty Instances map, but neither creates the caches, so
			// SubFilesCache and SubFoldersCache are null until assigned.
			Instances = new Dictionary<ProviderDescriptor, ProviderFolderInfo>();
		}

		/// <summary>
		/// SizeManager stays null when the parameterless constructor is used.
		/// </summary>
		public EngineFolderInfo( FolderSizeManager _sizeManager )
		{
			Instances = new Dictionary<ProviderDescriptor, ProviderFolderInfo>();
			SizeManager = _sizeManager;
		}

		public Dictionary<ProviderDescriptor, ProviderFolderInfo> Instances { get; set; }
		public FolderSizeManager  SizeManager { get; set; }
		public SubItemsCache<Dictionary<string, EngineFileInfo>> SubFilesCache{ get; set; }
		public SubItemsCache<Dictionary<string, EngineFolderInfo>> SubFoldersCache { get; set; }
	}

	/// <summary>
	/// Pairs a dictionary of sub items with the local time it was stored; the IDictionary
	/// constraint lets any dictionary type be cached.
	/// </summary>
	public class SubItemsCache<T> where T : IDictionary
	{
		public SubItemsCache( T dict )
		{
			TimeStamp = DateTime.Now;
			SubItems = dict;
		}
		public DateTime TimeStamp { get; set; }
		public T SubItems { get; set; }
		public bool IsValid()
		{
			DateTime now = DateTime.Now;
			// An entry stays valid for strictly under three minutes: stored at 10:00:00, it is
			// valid at 10:02:59 and invalid from 10:03:00. DateTime.Now is local time, so a clock
			// change moves this window.
			return now.Subtract( TimeStamp ).TotalMinutes < 3;
		}
	}

	/// <summary>
	/// Holds information about a folder with sub folders
	/// </summary>

	public class GetFoldersResults
	{
		public GetFoldersResults(string path, Dictionary<string, EngineFolderInfo> subFolders)
		{
			Path = path;
			SubFolders = subFolders;
		}
		public Dictionary<string, EngineFolderInfo> SubFolders { get; set; }
		public string Path { get; set; }
	}

	/// <summary>
	/// A class to hold info about files in all collections.
	/// </summary>
	public class EngineFileInfo
	{
		public EngineFileInfo()
		{
			// Every comparison flag starts true, so a file whose instances are never compared
			// reads as identical on all attributes.
			Instances = new Dictionary<ProviderDescriptor, ProviderFileInfo>();
			IsFileSizeIdentical = true;
			IsFileCreationTimeIdentical = true;
			IsFileModificationTimeIdentical = true;
			IsAttributeIdentical = true;
			IsVersionIdentical = true;
			IsSddlIdetical = true;
		}

		/// <summary>
		/// One entry per provider holding this file, keyed by its descriptor.
		/// </summary>
		public Dictionary<ProviderDescriptor, ProviderFileInfo> Instances { get; set; }

		public string Path { get; set; }

		public bool IsFileSizeIdentical { get; set; }

		public bool IsFileCreationTimeIdentical { get; set; }

		public bool IsFileModificationTimeIdentical { get; set; }

		public bool IsAttributeIdentical { get; set; }

		public bool IsVersionIdentical { get; set; }

		public bool IsSddlIdetical { get; set; }
	}

	public class GetFilesResults
	{
		public GetFilesResults()
		{
			Files = new Dictionary<string, EngineFileInfo>();
		}
		public string DirectoryName { get; set; }
		public Dictionary<string, EngineFileInfo> Files { get; set; }
	}

	public static class ThreadPoolHelper
	{
		/// <summary>
		/// The pool callback takes an untyped object, so state is boxed on the way in and cast back
		/// to T before the typed callback runs; the return value is whatever
		/// ThreadPool.QueueUserWorkItem reports about queuing.
		/// </summary>
		public static bool QueueUserWorkItem<T>(T state, Action<T> callback)
		{
			return ThreadPool.QueueUserWorkItem(s => callback((T)s), state);
		}
	}

	public class ActionResultArgs : EventArgs
	{
		public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result { get; set; }
		public string Message { get; set; }
		public string Source { get; set; }
		public string Target { get; set; }
		public FilesControllerOperationCode OperationCode { get; set; }
		public int CopyCollectionId { get; set; }
		/// <summary>
		/// The parameter order puts target before source, which is the reverse of the property
		/// order above.
		/// </summary>
		public ActionResultArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result, string msg, string target, string source, FilesControllerOperationCode code, int collectionId)
		{
			Result = result;
			Message = msg;
			OperationCode = code;
			Target = target;
			Source = source;
			CopyCollectionId = collectionId;
		}
		/// <summary>
		/// Same as the longer constructor, but CopyCollectionId is set to -1 to mark that no
		/// collection id was given.
		/// </summary>
		public ActionResultArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result, string msg, string target, string source, FilesControllerOperationCode code)
		{
			Result = result;
			Message = msg;
			OperationCode = code;
			Target = target;
			Source = source;
			CopyCollectionId = -1;
		}
	}

	public class ProviderUnavailableEventArgs : EventArgs
	{
		public ProviderUnavailableEventArgs()
		{

		}
		/// <summary>
		/// InnerException is not set by either constructor and must be assigned separately.
		/// </summary>
		public ProviderUnavailableEventArgs( ProviderDescriptor oDescription )
		{
			Description = oDescription;
		}
		public Exception InnerException { get; set; }
		public ProviderDescriptor Description { get; set; }
	}

	public class FolderSizeEventArgs : EventArgs
	{
		public FolderSizeEventArgs()
		{

		}
		/// <summary>
		/// AbsoulotePath, IsError and Message keep their defaults here: null, false and null.
		/// </summary>
		public FolderSizeEventArgs( List<string> collection, string path )
		{
			Collection = collection;
			Path = path;
		}
		public List<string> Collection { get; set; }
		public string Path { get; set; }
		public string AbsoulotePath { get; set; }
		public bool IsError { get; set; }
		public string Message { get; set; }
	}
}
