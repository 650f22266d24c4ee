/*
 * Carries the outcome of a commit: a check-in report on success, or the exception and pending
 * changes on failure. GetFailedUpdates turns either case into a collection of failed element
 * updates, and IsTimeoutException tells a service timeout apart from other failures.
 */
using System;
using CalnoRix.Configuration.Exceptions;
using log4net;
using System.Reflection;

namespace CalnoRix.Configuration
{
	public class CommitChangesEventArgs : EventArgs
	{
		private static readonly ILog _logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// On success, the report's own FailedUpdates decides whether GetFailedUpdates returns
		/// anything.
		/// </summary>
		public CommitChangesEventArgs(CheckInReport report, int tId)
		{
			Report = report;
			Success = true;
			TrasactionId = tId;
		}

		/// <summary>
		/// On failure, Success stays false and Report stays null, so GetFailedUpdates rebuilds the
		/// failures from appChanges.
		/// </summary>
		public CommitChangesEventArgs(Exception exp, ApplicationPendingChangesInfo appChanges, int tId)
		{
			Exception = exp;
			_appChanges = appChanges;
			TrasactionId = tId;
		}

		public CheckInReport Report
		{
			get;
			private set;
		}

		public bool Success
		{
			get;
			private set;
		}

		public Exception Exception
		{
			get;
			private set;
		}

		public int TrasactionId
		{
			get;
			private set;
		}

		public bool IsTimeoutException()
		{
			if (Success)
				return false;
			var e = Exception as ServiceUnavailableException;
			if (e != null)
			{
				if (e.Reason == ServiceUnavailableReason.TimeOut)
					return true;
			}
			return false;
		}

		private ApplicationPendingChangesInfo _appChanges;

		public ElementsUpdateCollection GetFailedUpdates()
		{
			var col = new ElementsUpdateCollection();
			if (Success && Report.FailedUpdates.Count == 0)
				return col;
			// Returns the report's collection itself rather than the new col.
			if ((Exception == null) && (Report != null))
				return Report.FailedUpdates;

			if ((_appChanges != null) && (_appChanges.UpdateRequests != null))
			{
				foreach (var request in _appChanges.UpdateRequests)
				{
					// Find as uncommited item first. If there no uncommited item stored in the 
					// update then start searching in the commited collection for the element.
					var failedElementInfo = request.UncommitedDataInfo;
					if (failedElementInfo == null)
					{
						failedElementInfo = _appChanges.MostRecentMap.FindElementByUpdate(request);
					}
					if (failedElementInfo != null)
					{
						// For an attribute, the update targets the element that owns it; the
						// request object is changed here as well as the update built below.
						request.ElementObject = failedElementInfo.IsAttribute
																? failedElementInfo.InstanceOwner
																: failedElementInfo.Instance;

						var failedUpdate = new ConfigurationElementUpdate
						{
							Element = request.Element,
							UpdateType = request.UpdateType,
							UpdateSource = UpdateSource.Response,
							UncommitedDataInfo = failedElementInfo,
							ElementPath = request.ElementPath,
							RequestElementGuid = request.RequestElementGuid,
							RequestElementHash = request.RequestElementHash,
							Status = UpdateStatus.Error,
							IsAttributeUpdate = request.IsAttributeUpdate,
							ElementObject = request.ElementObject,
							AttributePropertyName = request.AttributePropertyName
						};
						// Every rebuilt update carries the same commit exception message.
						failedUpdate.SetErrorMessage(Exception.Message);
						_logger.Error("Failed to commit changes to public configuration. Additional " +
										string.Format("information: StackTrace: {0}, InnerException: {1},", Exception?.StackTrace, Exception?.InnerException) +
										" Exception.Message: " + Exception?.Message + ".");
						col.Add(failedUpdate);
					}
				}
			}
			// Requests whose element is found in neither place are left out, so the result may
			// hold fewer entries than UpdateRequests.
			return col;
		}
	}
}
