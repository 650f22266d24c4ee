/*
 * Disposable internal contract for changing log level and loggers, linked to a request id.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Runtime
{
	internal interface ILogLevelSetter : IDisposable
	{
		bool ChangeLogLevel();
		string GetRequestId();
		void SetLogLevel(string logLevel);
		void SetLoggers(string loggers);
	}
}
