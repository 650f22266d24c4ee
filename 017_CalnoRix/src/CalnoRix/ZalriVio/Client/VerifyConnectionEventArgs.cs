/*
 * Event data with one writable flag, false until a handler sets IsConnectedToApplicationLogic.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;


namespace CalnoRix.ZalriVio.Client
{
	public class VerifyConnectionEventArgs:EventArgs
	{
		public bool IsConnectedToApplicationLogic{get;set;}
		public VerifyConnectionEventArgs()
		{
		}
	}
}
