/*
 * An exception for a rejected environment update that can carry a category from
 * InvalidEnvironmentUpdateErrors and a free-text detail string along with its message.
 */
using System;

namespace License.WS.Shared.Base
{
    public class InvalidEnvironmentUpdateException : Exception
    {
        public InvalidEnvironmentUpdateException()
        {
        }

        public InvalidEnvironmentUpdateException(String msg)
            : base(msg)
        {
        }

        public InvalidEnvironmentUpdateException(String msg, InvalidEnvironmentUpdateErrors errorType)
            : this(msg)
        {
            this.ErrorType = errorType;
        }

        public InvalidEnvironmentUpdateException(
            String msg,
            InvalidEnvironmentUpdateErrors errorType,
            String errorData
            )
            : this(msg, errorType)
        {
            this.ErrorData = errorData;
        }

        /// <summary>
        /// Set only through the constructors; when the constructor used takes no category, this
        /// keeps the enum's default value.
        /// </summary>
        public InvalidEnvironmentUpdateErrors ErrorType { get; private set; }

        /// <summary>
        /// Unlike ErrorType, this has a public setter, so a caller can attach or replace detail
        /// after construction.
        /// </summary>
        public String ErrorData { get; set; }
    }
}
