/*
 * Holds a proxy configuration (system, manual or none) with optional authentication, persists it
 * as XML and turns it into an IWebProxy with credentials. SetPassword stores the encrypted form in
 * sPassword and GetPassword decrypts it back. GetCredentials relies on GetPassword when it builds
 * NTLM, Negotiate or Basic credentials. Load and Save move instances through XmlSerializer over
 * SecureStream readers and writers, and Load falls back to Default when a file is missing or
 * unreadable. CreateProxy combines the proxy type, GetAuthenticationScheme and GetCredentials into
 * a CredentialCache keyed by the proxy URI.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using libSecureStream;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using CalnoRix.Security;
using ZalriVio.Common.Enums;

namespace CalnoRix.Communication
{
  [DataContract]
  public class ProxySettings
  {
    #region Fields

    ProxyType m_eProxyType;
    string m_sProxyAddress;
    int m_iProxyPort;

    bool m_bRequiresAuthentication;
    AuthenticationScheme m_eAuthenticationScheme;
    string m_CredentialsKey;
    string m_sUserName;
    /// <summary>
    /// Holds what SetPassword or Set produces, not the plain password; read it through GetPassword.
    /// </summary>
    string m_sPassword;
    string m_sDomain;

    #endregion

    #region Properties

    [DataMember]
    public ProxyType eProxyType
    {
      get
      {
        return this.m_eProxyType;
      }
      set
      {
        this.m_eProxyType = value;
      }
    }

    [DataMember]
    public string sProxyAddress
    {
      get
      {
        return this.m_sProxyAddress;
      }
      set
      {
        this.m_sProxyAddress = value;
      }
    }

    [DataMember]
    public int iProxyPort
    {
      get
      {
        return this.m_iProxyPort;
      }
      set
      {
        this.m_iProxyPort = value;
      }
    }

    [DataMember]
    public bool bRequiresAuthentication
    {
      get
      {
        return this.m_bRequiresAuthentication;
      }
      set
      {
        this.m_bRequiresAuthentication = value;
      }
    }

    [DataMember]
    public AuthenticationScheme eAuthenticationScheme
    {
      get
      {
        return this.m_eAuthenticationScheme;
      }
      set
      {
        this.m_eAuthenticationScheme = value;
      }
    }

    [DataMember]
    public string CredentialsKey
    {
      get
      {
        return this.m_CredentialsKey;
      }
      set
      {
        this.m_CredentialsKey = value;
      }
    }

    [DataMember]
    public string sUserName
    {
      get
      {
        return this.m_sUserName;
      }
      set
      {
        this.m_sUserName = value;
      }
    }

    [DataMember]
    public string sPassword
    {
      get
      {
        return this.m_sPassword;
      }
      set
      {
        this.m_sPassword = value;
      }
    }

    [DataMember]
    public string sDomain
    {
      get
      {
        return this.m_sDomain;
      }
      set
      {
        this.m_sDomain = value;
      }
    }

    #endregion

    #region Members

    /// <summary>
    /// Any exception during decryption yields an empty string, so credentials built from it then
    /// carry an empty password.
    /// </summary>
    public string GetPassword()
    {
      try
      {
        AESStringEncryptor stringEncryptor = new AESStringEncryptor();
        return stringEncryptor.Decrypt(this.sPassword);
      }
      catch (Exception ex)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// If encryption throws, the exception is swallowed and sPassword keeps its previous value.
    /// </summary>
    public void SetPassword(string passwd)
    {
      try
      {
        AESStringEncryptor stringEncryptor = new AESStringEncryptor();
        this.sPassword = stringEncryptor.Encrypt(passwd);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// System proxy settings force integrated Windows authentication, which returns the current
    /// default network credentials; NTLM and Negotiate add the domain, Basic omits it, and any
    /// other scheme gives null.
    /// </summary>
    public NetworkCredential GetCredentials()
    {
      AuthenticationScheme authenticationScheme = this.eAuthenticationScheme;
      if (this.eProxyType == ProxyType.SystemProxySettings)
        authenticationScheme = AuthenticationScheme.IntegratedWindowsAuthentication;
      switch (authenticationScheme)
      {
        case AuthenticationScheme.IntegratedWindowsAuthentication:
          return CredentialCache.DefaultNetworkCredentials;
        case AuthenticationScheme.NTLM:
        case AuthenticationScheme.Negotiate:
          return new NetworkCredential()
          {
            Domain = this.sDomain,
            Password = this.GetPassword(),
            UserName = this.sUserName
          };
        case AuthenticationScheme.Basic:
          return new NetworkCredential()
          {
            Password = this.GetPassword(),
            UserName = this.sUserName
          };
        default:
          return null;
      }
    }

    /// <summary>
    /// Produces the scheme name registered in the CredentialCache: system proxies and integrated
    /// Windows authentication both map to "Negotiate", while for example NTLM stays "NTLM".
    /// </summary>
    public string GetAuthenticationScheme()
    {
      if (this.eProxyType == ProxyType.SystemProxySettings || this.eAuthenticationScheme == AuthenticationScheme.IntegratedWindowsAuthentication)
        return AuthenticationScheme.Negotiate.ToString();
      else
        return this.eAuthenticationScheme.ToString();
    }

    /// <summary>
    /// Returns a new instance on each read, so callers may change it freely.
    /// </summary>
    public static ProxySettings Default
    {
      get
      {
        return new ProxySettings()
        {
          eProxyType = ProxyType.SystemProxySettings,
          bRequiresAuthentication = false,
          eAuthenticationScheme = AuthenticationScheme.IntegratedWindowsAuthentication
        };
      }
    }

    /// <summary>
    /// Compares only the proxy type, the authentication flag and the scheme; address, port and
    /// credentials are ignored, so a system-proxy instance with a stored user name still counts as
    /// default.
    /// </summary>
    public bool IsDefaultSettings
    {
      get
      {
        ProxySettings sDefaultSettings = ProxySettings.Default;
        if (this.eProxyType == sDefaultSettings.eProxyType && this.bRequiresAuthentication == sDefaultSettings.bRequiresAuthentication)
          return this.eAuthenticationScheme == sDefaultSettings.eAuthenticationScheme;
        else
          return false;
      }
    }

    /// <summary>
    /// A missing file, or any exception while reading or deserializing, gives Default instead of
    /// throwing.
    /// </summary>
    public static ProxySettings Load(string path)
    {
      if (File.Exists(path))
      {
        try
        {
          ProxySettings psRet = null;
          using (StreamReader reader = SecureStream.GetStreamReader(path))
          {
            XmlSerializer serializer = new XmlSerializer(typeof(ProxySettings));
            // Prohibit makes a document containing a DTD throw, and a null resolver stops external
            // resources from being fetched; either failure lands in the catch and returns Default.
            XmlReaderSettings readerSettings = new XmlReaderSettings()
            {
              DtdProcessing = DtdProcessing.Prohibit,
              XmlResolver = null
            };
            using (XmlReader xmlReader = XmlReader.Create(reader, readerSettings))
            {
              psRet = (ProxySettings)serializer.Deserialize(xmlReader);
            }
            reader.Close();
          }

          return psRet;
        }
        catch (Exception ex)
        {
          return ProxySettings.Default;
        }
      }
      else
      {
        return ProxySettings.Default;
      }
    }

    private static string GetProxyPath()
    {
      return Environment.ExpandEnvironmentVariables(@"%appdata%\ZalriVio\ProxySettings.xml");
    }

    /// <summary>
    /// Any write or serialization failure is swallowed, so the caller gets no signal that the file
    /// was not saved.
    /// </summary>
    public void Save(string path)
    {
      try
      {
        using (StreamWriter writer = SecureStream.GetStreamWriter(path))
        {
          XmlSerializer serializer = new XmlSerializer(this.GetType());
          serializer.Serialize(writer, this);
          writer.Close();
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Two nulls are equal and a single null is not; otherwise every listed field must match, with
    /// the string fields compared ignoring case.
    /// </summary>
    public static bool Equals(ProxySettings settings1, ProxySettings settings2)
    {
      if (settings1 == null && settings2 == null)
        return true;
      else if (settings1 == null && settings2 != null || settings1 != null && settings2 == null)
        return false;
      if (settings1.bRequiresAuthentication != settings2.bRequiresAuthentication)
        return false;
      if (settings1.eAuthenticationScheme != settings2.eAuthenticationScheme)
        return false;
      if (settings1.eProxyType != settings2.eProxyType)
        return false;
      if (settings1.iProxyPort != settings2.iProxyPort)
        return false;
      if (settings1.IsDefaultSettings != settings2.IsDefaultSettings)
        return false;
      if (string.Compare(settings1.sDomain, settings2.sDomain, true) != 0)
        return false;
      if (string.Compare(settings1.sPassword, settings2.sPassword, true) != 0)
        return false;
      if (string.Compare(settings1.sProxyAddress, settings2.sProxyAddress, true) != 0)
        return false;
      if (string.Compare(settings1.sUserName, settings2.sUserName, true) != 0)
        return false;
      return true;
    }

    /// <summary>
    /// Replaces a non-empty sPassword with PasswordStore's encrypted form of its current value; a
    /// null or empty one is left as is.
    /// </summary>
    public void Set()
    {
      if (!string.IsNullOrEmpty(this.sPassword))
        this.sPassword = PasswordStore.GetPasswordEncrypted(this.sPassword, EncryptionType.Private, null);
    }

    /// <summary>
    /// destination is used only when no manual URI exists, and it must then be an absolute URI
    /// string or the Uri constructor throws.
    /// </summary>
    public IWebProxy CreateProxy(string destination)
    {
      IWebProxy webProxy = null;
      Uri uri = null;
      switch (this.eProxyType)
      {
        case ProxyType.SystemProxySettings:
          {
            webProxy = WebRequest.GetSystemWebProxy();
            break;
          }

        case ProxyType.Manual:
          {
            // UriBuilder defaults to the http scheme, so the result is an http URI with that host
            // and port, e.g. port 8080; passing true bypasses the proxy for local addresses.
            uri = new UriBuilder()
            {
              Host = this.sProxyAddress,
              Port = this.iProxyPort
            }.Uri;
            webProxy = new WebProxy(uri, true);

            break;
          }

        // No proxy leaves webProxy null, so no credentials are attached and null is returned.
        case ProxyType.NoProxy:
          {
            break;
          }
      }

      // System proxies get credentials regardless of bRequiresAuthentication; manual proxies get
      // them only when authentication is required.
      if (!(webProxy == null) && (this.bRequiresAuthentication || this.eProxyType == ProxyType.SystemProxySettings))
      {
        var credentialCache = new CredentialCache();
        if (uri == null)
          uri = webProxy.GetProxy(new Uri(destination));
        string authenticationScheme = this.GetAuthenticationScheme();
        credentialCache.Add(uri, authenticationScheme, this.GetCredentials());
        webProxy.Credentials = credentialCache;
      }

      return webProxy;
    }

    /// <summary>
    /// Makes a shallow copy with the user name, password and domain blanked, while CredentialsKey
    /// and the other fields are kept.
    /// </summary>
    public ProxySettings GetShallowCopyWithoutSensitiveData()
    {
      var psRet = MemberwiseClone() as ProxySettings;
      if (psRet != null)
      {
        psRet.sUserName = string.Empty;
        psRet.sPassword = string.Empty;
        psRet.sDomain = string.Empty;
      }

      return psRet;
    }

    #endregion
  }
}
