/*
 * Exception signalling that a requested configuration instance could not be found, with the
 * standard exception constructors plus an internal one that builds its message from a version
 * descriptor.
 */
using CalnoRix.Configuration.Data;
using System;

namespace CalnoRix.Configuration.LDS
{
    [Serializable]
    public class InstanceNotFoundException : Exception
    {
        public InstanceNotFoundException()
            : base()
        {
        }
        public InstanceNotFoundException(string message)
            : base(message)
        {

        }
        public InstanceNotFoundException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The message is a fixed sentence, a CRLF line break, then the descriptor's instance
        /// description.
        /// </summary>
        internal InstanceNotFoundException(ConfigurationVersionDescriptor csd) : base(string.Format("Requested configuration instance was not found." +
                                                                    "\r\n" + csd.GetInstanceDescription()))
        { }

        protected InstanceNotFoundException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
