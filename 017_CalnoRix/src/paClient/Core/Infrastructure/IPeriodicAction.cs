/*
 * An action to run repeatedly, carrying its own TimeSpan period alongside Execute.
 */
using System;

namespace paClient.Core.Infrastructure
{
	internal interface IPeriodicAction
	{
		TimeSpan Period { get; }
		void Execute();
	}
}
