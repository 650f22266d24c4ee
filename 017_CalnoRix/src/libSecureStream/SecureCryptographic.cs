using System.Reflection;
using System.Security.Cryptography;

namespace libSecureStream
{
    /// <summary>
    /// Creates the hash and cipher providers that the program asks for by name.
    /// </summary>
    public static class SecureCryptographic
    {
        public static MD5CryptoServiceProvider CreateMD5CryptoServiceProvider()
        {
            return new MD5CryptoServiceProvider();
        }

        public static DESCryptoServiceProvider CreateDESCryptoServiceProvider()
        {
            return new DESCryptoServiceProvider();
        }

        /// <summary>
        /// Calls the named static factory of MD5 without arguments, e.g. "Create".
        /// </summary>
        public static MD5 InvokeMD5Method(string methodName)
        {
            return (MD5)InvokeFactory(typeof(MD5), methodName);
        }

        /// <summary>
        /// Calls the named static factory of SHA1 without arguments, e.g. "Create".
        /// </summary>
        public static SHA1 InvokeSHA1Method(string methodName)
        {
            return (SHA1)InvokeFactory(typeof(SHA1), methodName);
        }

        private static object InvokeFactory(System.Type type, string methodName)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
            if (method == null)
                throw new System.MissingMethodException(type.FullName, methodName);
            return method.Invoke(null, null);
        }
    }
}
