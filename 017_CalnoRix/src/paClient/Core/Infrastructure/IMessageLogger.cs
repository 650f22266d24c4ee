/*
 * Logging contract with four levels, Debug through Error, plus an Error overload that also carries
 * an exception.
 */
using System;

namespace paClient.Core.Infrastructure
{
	internal interface IMessageLogger
	{
		void Debug(string message);
		void Info(string message);
		void Warn(string message);
		void Error(string message);
		void Error(string message, Exception exception);
	}
}
