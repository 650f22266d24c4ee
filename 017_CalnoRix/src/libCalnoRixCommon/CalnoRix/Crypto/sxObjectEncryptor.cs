using System;

namespace libCalnoRixCommon.CalnoRix.Crypto
{
    /// <summary>
    /// Stand-in for the common library's object encryptor, which no file here holds. Its one caller
    /// encrypts a licence table with it; writing that encryption would make licence data, so this
    /// stand-in always refuses and the licence path ends in its caller's error.
    /// </summary>
    public static class sxObjectEncryptor
    {
        public static string EncryptObj(object obj)
        {
            throw new NotSupportedException("Licence tables cannot be encrypted here.");
        }
    }
}
