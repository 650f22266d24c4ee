using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;
using System.Text;
using Force.Crc32;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    /// <summary>
    /// Everything is coded in this converter is meant to provide a quick and efficient way to embed values that are 
    /// masked in a given field. We decided that crc32 calculation are good to go in case of quick time hashing 
    /// calculation and also used on different known platforms.
    /// </summary>
    public class ObjectEncrypterConverter : SchemaFieldConverterBase
    {
        public ObjectEncrypterConverter()
               : base(LogManager.GetLogger(typeof(ObjectEncrypterConverter)))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.Encrypter; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            if (null == sourceObj)
            {
                targetObj = null;
                return false;
            }

            // The hash is a string; a numeric target type gets it parsed back by ChangeType.
            targetObj = Convert.ChangeType(ComputeCrc32Hash(Convert.ToString(sourceObj)), targetType);

            return true;
        }

        /// <summary>
        /// Computes the hash value of a given string.
        /// </summary>
        /// <param name="inputString">Input string to hash</param>
        /// <returns>Hashed value of the input string</returns>
        private string ComputeCrc32Hash(string inputString)
        {
            // Empty text hashes to "0", which is also what a CRC32 result of zero would give.
            UInt32 crcResult = 0;
            if (!string.IsNullOrEmpty(inputString))
            {
                crcResult = Crc32Algorithm.Compute(Encoding.UTF8.GetBytes(inputString));
            }

            return Convert.ToString(crcResult);
        }
    }
}
