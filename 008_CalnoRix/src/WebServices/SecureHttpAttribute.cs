using System;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Mark url at configuration file with an extension type, so we can distinguish different client.
    /// </summary>
    public class SecureHttpAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecureHttpAttribute"/> class.
        /// </summary>
        public SecureHttpAttribute()
        {
        }

        /// <summary>
        /// Gets or sets the type of the extension.
        /// </summary>
        /// <value>The type of the extension.</value>
        public Type ExtensionType { get; set; }
        /// <summary>
        /// Gets or sets the sid.
        /// </summary>
        /// <value>The sid.</value>
        public string Sid { get; set; }
    }
}
