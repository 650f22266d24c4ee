namespace CalnoRix.FileMasterUI.Controls
{
	/// <summary>
	/// One search hit of the file system view: the path found. The panel queues hits by this path
	/// (SearchResultQueue), skips repeats of the path shown last, and opens the folder at it when
	/// the hit is shown.
	/// </summary>
	public class SearchResults
	{
		public string Path { get; set; }
	}
}
