/*
 * Settings that turn the SolVE feature on or off and control whether SSL certificate errors are
 * ignored, exposed as an auditable element.
 */
namespace CalnoRix.ZalriVio.Client
{
  using Auditing;
  using CalnoRix.Configuration;
  using Interfaces.Data;

  public class SolVEConfiguration : IConfigurationAuditElement
  {
    /// <summary>
    /// The feature is enabled by default. SSL certificate errors are ignored only when the cloud
    /// metadata provider reports a private cloud, so construction depends on that provider being
    /// available.
    /// </summary>
    public SolVEConfiguration()
    {
      this.DisableSolVE = false;
      this.IgnoreSSLCertificateErrors = false;
      if (!CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
        return;
      this.IgnoreSSLCertificateErrors = true;
    }

    /// <summary>
    /// Same as Default except that the feature is disabled. The private-cloud SSL setting is still
    /// applied by the constructor.
    /// </summary>
    public static SolVEConfiguration Empty
    {
      get
      {
        return new SolVEConfiguration()
        {
          DisableSolVE = true
        };
      }
    }

    public static SolVEConfiguration Default => new SolVEConfiguration();

    [ConfigAttribute(AuditName = "Disable Solve")]
    public bool DisableSolVE { get; set; }

    /// <summary>
    /// Changes to this flag are excluded from auditing.
    /// </summary>
    [ConfigAttribute(IsShouldAudit = false)]
    public bool IgnoreSSLCertificateErrors { get; set; }

    public string ObjectGuid => "444E9DF0-6ADF-43B0-9AD6-1662BD8C59D5}";

    public string ObjectType => "Settings";

    public string Type => "Data Upload Settings";

    public string ObjectPath => "";

    public string sName => "";
  }
}
