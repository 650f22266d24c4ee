/*
 * Declares an event-argument type that carries no data, so it only signals that the configuration
 * changed.
 */
namespace CalnoRix.ZalriVio.CoreComponents;
using System;

public class SolveConfigurationUpdatedEventArgs : EventArgs
{
}
