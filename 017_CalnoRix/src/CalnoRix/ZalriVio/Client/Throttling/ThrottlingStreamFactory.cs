/*
 * Creates ThrottlingStream wrappers according to a ThrottleInfo owned by the factory. The factory
 * starts from its own unlimited ThrottleInfo.Default copy. SetThrottleLimit turns limiting on and
 * sets the rate. Streams created afterwards get the rate passed in, while earlier streams keep
 * what they were built with. A shared instance is created lazily on first access to Factory.
 */
using System.IO;
using CalnoRix.Throttling;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    public class ThrottlingStreamFactory
    {
        private ThrottleInfo _throttleInfo;

        public ThrottlingStreamFactory()
        {
            _throttleInfo = ThrottleInfo.Default;
        }

        private static ThrottlingStreamFactory _factory;

        public static ThrottlingStreamFactory Factory
        {
            get
            {
                if (_factory == null)
                {
                    _factory = new ThrottlingStreamFactory();
                }
                return _factory;
            }
        }

        public ThrottlingStream CreateThrottlingStream()
        {
            // The unbound overload wraps a new empty MemoryStream.
            Stream stream = new MemoryStream();
            return DoCreateThrottlingStream(stream);
        }

        ThrottlingStream DoCreateThrottlingStream(Stream baseStream)
        {
            ThrottlingStream tstream = null;
            // The rate is used only when limiting is on; otherwise the base stream is wrapped
            // without a rate.
            if (_throttleInfo.IsLimited)
            {
                tstream = new ThrottlingStream(baseStream, _throttleInfo.KBPerSecond);
            }
            else
            {
                tstream = new ThrottlingStream(baseStream);
            }
            return tstream;
        }


        public ThrottlingStream CreateThrottlingStream(string path)
        {
            // The file is opened read-only through SecureStream, and the result is cast to
            // FileStream before wrapping.
            FileStream fileStream = (FileStream)libSecureStream.SecureStream.GetFileStream(path, FileMode.Open, FileAccess.Read);

            return DoCreateThrottlingStream(fileStream);
        }

        internal void SetThrottleLimit(int lLimit)
        {
            // Both fields are changed on the factory's own ThrottleInfo, so the change affects
            // only streams this factory creates later.
            _throttleInfo.IsLimited = true;
            _throttleInfo.KBPerSecond = lLimit;
        }
    }
}
