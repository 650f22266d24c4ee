using System;
using System.Runtime.Serialization;



namespace CalnoRix.ZalriVio.Client.Exceptions

{
    /// <summary>

    /// Exception for a machine that belongs to another organization.

    /// </summary>

    [Serializable]

    public class DifferentOrganizationException : Exception

    {

        /// <summary>

        /// DifferentOrganizationException constructor

        /// </summary>

        public DifferentOrganizationException()

            : base()

        {

        }



        /// <summary>

        /// DifferentOrganizationException constructor

        /// </summary>

        /// <param name="message"></param>

        public DifferentOrganizationException(string message)

            : base(GetMessage(message))

        {

        }



        /// <summary>

        /// DifferentOrganizationException constructor

        /// </summary>

        /// <param name="message"></param>

        /// <param name="inner"></param>

        public DifferentOrganizationException(string message, Exception inner)

            : base(GetMessage(message), inner)

        {

        }



        /// <summary>

        /// DifferentOrganizationException constructor

        /// </summary>

        /// <param name="info"></param>

        /// <param name="context"></param>

        protected DifferentOrganizationException(SerializationInfo info, StreamingContext context)

            : base(info, context)

        {

        }



        /// <summary>
        /// Adds registration guidance only when the current user has no organization id, since such
        /// a user cannot manage a machine that already belongs to an organization.
        /// </summary>
        private static string GetMessage(string message)

        {
            // Reading the current user info may throw, and building an exception message must not
            // throw, so any failure falls back to the plain message.
            try
            {

                if (paUserInfo.Current.OrgId == Guid.Empty)

                {

                    return string.Format("{0}" +
                                            "\r\n\r\nLooks like somebody in your environment has already started using ZalriVio " + 
                                            "and added this machine to a ZalriVio Organization." +
                                            "\r\nIn order to manage this machine, you will need to register with ZalriVio. " + 
                                            "Please click the file menu button in the left top corner," +
                                            "\r\nselect Register Now and follow the instructions to create your user account.",

                              message);

                }

                return message;

            }
            catch(Exception)
            {
                // we cannot get the org so just leave message as it is
            }

            return message;

        }

    }

}
