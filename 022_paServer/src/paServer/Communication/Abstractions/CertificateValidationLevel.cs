namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// How strictly an agent checks the certificate of the monitor's gRPC server: fully, or
    /// accepting a self-signed one.
    /// </summary>
    public enum CertificateValidationLevel
    {
        None,
        SelfSigned
    }
}
