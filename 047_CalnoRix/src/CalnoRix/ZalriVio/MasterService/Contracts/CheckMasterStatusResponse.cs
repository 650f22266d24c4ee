/*
 * Status reply that adds IsMaster to the base success, error and descriptor fields.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
       public class CheckMasterStatusResponse : BaseMasterServiceResponse
    {
        #region Ctor
        public CheckMasterStatusResponse() { }
        #endregion
        #region Public Properties
        /// <summary>
        /// Defaults to false, so an unset reply reads as not master.
        /// </summary>
        [DataMember]
        public bool IsMaster
        {
            get;
            set;
        }
         #endregion
    }
}
