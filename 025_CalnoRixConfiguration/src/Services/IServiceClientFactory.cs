/*
 * Disposable factory that hands out a service client with its address and token.
 */
using System;

namespace CalnoRix.Configuration.Services
{
	public interface IServiceClientFactory<out TClient> : IDisposable where TClient : class
	{
		string Jwt { get; }
		Uri Address { get; }
		TClient GetServiceClient();
		void DisposeServiceClient();
	}
}
