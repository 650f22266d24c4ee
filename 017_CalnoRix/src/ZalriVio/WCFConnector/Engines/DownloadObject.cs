namespace ZalriVio.WCFConnector.Engines
{
	/// <summary>
	/// this obkect is used for progress /status notification when download updates and/or switcher
	/// it used as tag holder and passed to progress and status events
	/// </summary>
	public class DownloadObject
	{
		#region Properties

		/// <summary>
		/// Both fields start null and are only assigned from outside, so progress and status
		/// handlers must check them before use.
		/// </summary>
		private IDownloadDialog mDialog;
		public IDownloadDialog dialog
		{
			get { return mDialog; }
			set { mDialog = value; }
		}
		private OperationRequest mOpRequest;
		public OperationRequest opRequest
		{
			get { return mOpRequest; }
			set { mOpRequest = value; }
		}
		#endregion

		/// <summary>
		/// ctor.
		/// </summary>
		public DownloadObject()
		{
		}
	}
}
