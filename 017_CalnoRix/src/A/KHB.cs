/*
 * Contract exposing a TimeSpan property and one parameterless void method.
 */
using System;

namespace A
{
	internal interface KHB
	{
		TimeSpan MN { get; }

		void NN();
	}
}
