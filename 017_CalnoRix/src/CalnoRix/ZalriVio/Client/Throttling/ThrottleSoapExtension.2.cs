/*
 * SOAP extension that, when enabled, keeps the original stream and hands the pipeline a throttling
 * stream from the shared factory; when disabled, the stream passes through unchanged.
 */
using System.IO;
using CalnoRix.WebServices;
using System.Web.Services;
using log4net;
namespace CalnoRix.ZalriVio.Client.Throttling
{
	public class ThrottleSoapExtension : ClientSessionSoapExtension
	{
		public ThrottleSoapExtension()
		{
		}

		public override Stream ChainStream(Stream stream)
		{
			if (!IsEnabled())
			{
				return stream;
			}
			systemStream = stream;
			proxyStream = ThrottlingStreamFactory.Factory.CreateThrottlingStream();			
			return proxyStream;
		}
	}
}
