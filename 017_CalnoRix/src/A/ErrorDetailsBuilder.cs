/*
 * Collects optional error details into a string map under stack_trace and exception_message,
 * skipping null or empty values. Calls chain, and a repeated call overwrites the earlier value.
 */
using System.Collections.Generic;

namespace A
{
	internal class ErrorDetailsBuilder
	{
		private readonly Dictionary<string, string> _details;

		public ErrorDetailsBuilder()
		{
			_details = new Dictionary<string, string>();
		}

		public ErrorDetailsBuilder WithStackTrace(string stackTrace)
		{
			if (!string.IsNullOrEmpty(stackTrace))
			{
				_details["stack_trace"] = stackTrace;
			}
			return this;
		}

		public ErrorDetailsBuilder WithExceptionMessage(string exceptionMessage)
		{
			if (!string.IsNullOrEmpty(exceptionMessage))
			{
				_details["exception_message"] = exceptionMessage;
			}
			return this;
		}

		/// <summary>
		/// Returns the live dictionary, so later With calls still change it.
		/// </summary>
		public IReadOnlyDictionary<string, string> Build()
		{
			return _details;
		}
	}
}
