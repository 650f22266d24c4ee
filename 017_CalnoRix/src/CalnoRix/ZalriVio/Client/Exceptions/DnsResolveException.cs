using System;
using System.Runtime.Serialization;
using System.Text;



namespace CalnoRix.ZalriVio.Client.Exceptions

{

    /// <summary>

    /// Exception for DNS resolution issues.

    /// </summary>

    [Serializable]

    public class DnsResolveException : Exception

    {

        /// <summary>

        /// DnsResolveException constructor

        /// </summary>

        public DnsResolveException()

            : base()

        {

        }



        /// <summary>

        /// DnsResolveException constructor

        /// </summary>

        /// <param name="message"></param>

        public DnsResolveException(string message)

            : base(message)

        {

        }



        /// <summary>

        /// DnsResolveException constructor

        /// </summary>

        /// <param name="message"></param>

        /// <param name="inner"></param>

        public DnsResolveException(string message, Exception inner)

            : base(message, inner)

        {

        }



        /// <summary>

        /// DnsResolveException constructor

        /// </summary>

        /// <param name="info"></param>

        /// <param name="context"></param>

        protected DnsResolveException(SerializationInfo info, StreamingContext context)

            : base(info, context)

        {

        }





        /// <summary>

        /// Initializes a new instance of DnsResolveException

        /// </summary>

        /// <param name="message"></param>

        /// <param name="serverName"></param>

        public DnsResolveException(string message, string serverName)

            : base(GetMessage(message, serverName))

        {

        }



        /// <summary>
        /// serverName is accepted but never appears in the text; the result is message plus a line
        /// break from AppendLine.
        /// </summary>
        private static string GetMessage(string message, string serverName)

        {

            StringBuilder builder = new StringBuilder();



            builder.AppendLine(message);



            return builder.ToString();

        }

    }

}
