/*
 * Declares a logging sink with Debug, Info, Warn and Error levels, plus Error with an exception.
 */
using System;

namespace A
{
	internal interface ILogWriter
	{
		void Debug(string message);

		void Info(string message);

		void Warn(string message);

		void Error(string message);

		void Error(string message, Exception exception);
	}
}
