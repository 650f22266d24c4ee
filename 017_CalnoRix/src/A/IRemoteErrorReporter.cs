/*
 * Declares error reporting by operation and target with an exception, optionally adding a details
 * string.
 */
using System;

namespace A
{
	internal interface IRemoteErrorReporter
	{
		void ReportError(string operation, string target, Exception exception);

		void ReportError(string operation, string target, string details, Exception exception);
	}
}
