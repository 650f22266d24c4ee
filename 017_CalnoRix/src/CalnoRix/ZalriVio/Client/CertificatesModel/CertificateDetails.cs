namespace CalnoRix.ZalriVio.Client.CertificatesModel
{
    /// <summary>
    /// CertificateDetails
    /// </summary>
    public class CertificateDetails
    {
        /// <summary>
        /// IssuedBy
        /// </summary>
        public string IssuedBy {get; set;}
        /// <summary>
        /// IssuedFor
        /// </summary>
        public string IssuedFor { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// IssuedDate
        /// </summary>
        public string IssuedDate { get; set; }
        /// <summary>
        /// Thumbprint
        /// </summary>
        public string Thumbprint { get; set; }
    }
}
