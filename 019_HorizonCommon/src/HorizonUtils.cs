using System;
using System.Security.Cryptography;
using System.Text;

namespace HorizonCommon
{
    /// <summary>
    /// Helpers shared by the Horizon accessors.
    /// </summary>
    public static class HorizonUtils
    {
        /// <summary>
        /// Gives the Guid string that stands for a Horizon id: the same id always gives the same
        /// Guid, so records and the sessions that name them meet on it. Null or empty ids give
        /// null.
        /// </summary>
        public static string GetGuidFromId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(id))).ToString();
            }
        }
    }
}
