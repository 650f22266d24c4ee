namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The context of the signed-in user for work done on other machines. Made anew after a
    /// relogin (see IncidentsActionsDispatcher).
    /// </summary>
    public class paUserContext
    {
        /// <summary>
        /// The DNS name of the domain of the machine worked on.
        /// </summary>
        public string TargetDomainDnsName { get; set; }

        /// <summary>
        /// The DNS name of the machine worked on.
        /// </summary>
        public string TargetMachineDnsName { get; set; }
    }
}
