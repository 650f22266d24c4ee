/*
 * Plain data holder for one user: its identifiers plus lists of applications in use, session keys
 * and computer ids.
 */
using System.Collections.Generic;

namespace ObviNex.API.Model
{
    public class UserDescriptor
    {
        #region public properties
        public string Sid { get; set; }

        public string Upn { get; set; }

        /// <summary>
        /// These lists have no initializer, so they stay null until assigned.
        /// </summary>
        public List<string> NamesOfAppInUse { get; set; }

        public List<string> SessionsKeys { get; set; }

        public List<string> ComputersIds { get; set; }
        #endregion
    }
}
