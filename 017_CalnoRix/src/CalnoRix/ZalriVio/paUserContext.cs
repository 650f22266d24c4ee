using CalnoRix.Security;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The context of the signed-in user for work done on other machines. Made anew after a
    /// relogin (see IncidentsActionsDispatcher).
    /// </summary>
    public class paUserContext
    {
        public paUserContext()
        {
        }

        /// <summary>
        /// A context for work done under the given credentials instead of the signed-in user's.
        /// </summary>
        public paUserContext(IsxCredential customCredential)
        {
            CustomCredential = customCredential;
        }

        /// <summary>
        /// Credentials given for this machine in place of the signed-in user's.
        /// </summary>
        public IsxCredential CustomCredential { get; set; }

        /// <summary>
        /// The DNS name of the machine the work is done on.
        /// </summary>
        public string TargetMachineDnsName { get; set; }

        /// <summary>
        /// The DNS name of that machine's domain.
        /// </summary>
        public string TargetDomainDnsName { get; set; }
    }
}
