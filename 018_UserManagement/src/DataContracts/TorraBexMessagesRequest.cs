/*
 * Request contract that sends a list of message strings with environment hash info; the list has
 * no initial value and stays null until it is set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class TorraBexMessagesRequest : BaseRequest
    {
        #region CTOR
        public TorraBexMessagesRequest()
            : base()
        {
        }
        #endregion

        #region DataMembers
        [DataMember]
        public List<string> TorraBexMessages { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
        #endregion
    }
}
