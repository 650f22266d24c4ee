/*
 * Turns any object into a compressed byte array through one shared static delegate: the object is
 * packed with MsgPack.Pack, the packed bytes go through ZipLib.CompressData, and the elapsed time
 * and result size are logged. Any exception is logged and yields null instead of being thrown.
 */
using System;
using System.Diagnostics;
using log4net;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary
{
    public class DataCompression
    {
        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Compression");

        public static Func<object, byte[]> compressFunction = delegate (object data)
        {
            byte[] protoData = null;
            
            try
            {
                // Timing covers both the packing and the compression step.
                Stopwatch stopwatch = Stopwatch.StartNew();
                byte[] msgPackData = null;

                // Workaround - for JSONs - first convert them to string and just then serialize
                if (data is JToken || data is JObject)
                    MsgPack.Pack(data.ToString(), ref msgPackData);
                else
                    MsgPack.Pack(data, ref msgPackData);

                byte[] compressedData = null;


                ZipLib.CompressData(msgPackData,  ref compressedData);
                logger.Debug($"Data compression completed after {stopwatch.ElapsedMilliseconds} ms, ({compressedData.Length} bytes).");

                protoData = compressedData;
            }
            catch (Exception ex)
            {
                // Callers must treat null as failure, since no partial output is returned.
                protoData = null;
                logger.Error(ex);
            }


            return protoData;
        };

    }
}
