/*
 * Lets a service rebuild its connection when the proxy settings change.
 */
using CalnoRix.Communication;

namespace CalnoRix.Configuration.Communicaton
{
	public interface ISupportProxy
	{
		void RefreshProxy(ProxySettings settings);
	}
}
