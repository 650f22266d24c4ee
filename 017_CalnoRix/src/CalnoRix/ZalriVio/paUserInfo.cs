using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The signed-in user and organization on whose behalf the console talks to agents. Current is
    /// the user of this process (Empty until someone signs in).
    /// </summary>
    [Serializable]
    public partial class paUserInfo
    {
        public static readonly paUserInfo Empty = new paUserInfo();

        private static paUserInfo _current = Empty;

        public static paUserInfo Current
        {
            get { return _current; }
            set { _current = value ?? Empty; }
        }

        public Guid OrgId { get; set; }

        public string OrgName { get; set; }

        public Guid EnvId { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public string NTAccountName { get; set; }

        public string OperatorMachine { get; set; } = Environment.MachineName;

        public int ProcessId { get; set; } = System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>
        /// The token the agent checks the user by, encrypted with the channel's cipher.
        /// </summary>
        public byte[] UserTokens { get; set; }

        /// <summary>
        /// The user's names encrypted with the channel's cipher (base64), by field name.
        /// </summary>
        public Dictionary<string, string> SecureData { get; set; }

        /// <summary>
        /// Puts the user's names, encrypted with the channel's cipher, into SecureData.
        /// </summary>
        public void ProtectData(IEncryptInstructions encryptor)
        {
            var data = new Dictionary<string, string>();
            Protect(data, encryptor, nameof(UserName), UserName);
            Protect(data, encryptor, nameof(NTAccountName), NTAccountName);
            Protect(data, encryptor, nameof(Email), Email);
            SecureData = data;
        }

        private static void Protect(Dictionary<string, string> data, IEncryptInstructions encryptor, string name, string value)
        {
            if (value != null)
                data[name] = Convert.ToBase64String(encryptor.Encrypt(Encoding.UTF8.GetBytes(value)));
        }
    }
}
