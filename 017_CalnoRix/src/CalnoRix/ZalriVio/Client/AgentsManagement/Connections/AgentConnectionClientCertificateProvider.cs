/*
 * Loads an optional client certificate whose thumbprint comes from the registry, creates a
 * 2048-bit RSA key for receiving session keys, and loads a built-in signer, all through Load.
 * GenerateClaims then picks a signer by policy (client certificate, organization key pair, or the
 * built-in signer), and GenerateClaim hashes the wrapped claim, signs the hash and encrypts the
 * signature with the channel's symmetric encryptor. Load should run before claims are generated or
 * session keys are decrypted, because the fields those calls use are only set there.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using FolderTreeSync;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
	public class AgentConnectionClientCertificateProvider
	{
		private RSACryptoServiceProvider sessionKeyDecryptionProvider;

		private paEncryptor builtinRsaEncryptor;

		private X509Certificate2 _ClientCertificate;

		private bool _Enabled;

		private string _KeyExchangePublicKey;
		
		/// <summary>
		/// Guards creation of sessionKeyDecryptionProvider against concurrent DecryptSessionKey
		/// calls; _SignLock separately serializes every signer call in GenerateClaim.
		/// </summary>
		private readonly object _RSAProviderLock = new object();
		private readonly object _SignLock = new object();

		public X509Certificate2 ClientCertificate
		{
			get
			{
				return _ClientCertificate;
			}
			private set
			{
				_ClientCertificate = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			private set
			{
				_Enabled = value;
			}
		}

		public string KeyExchangePublicKey
		{
			get
			{
				return _KeyExchangePublicKey;
			}
			private set
			{
				_KeyExchangePublicKey = value;
			}
		}

		public int KeyExchangeKeySize
		{
			get
			{
				return 2048;
			}
		}

		public IAuthKeyPairProvider OrgKeyPairProvider { get; private set; }
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger("AgentConnectionClientCertificate");

		public AgentConnectionClientCertificateProvider(IAuthKeyPairProvider authProvider)
		{
			OrgKeyPairProvider = authProvider;
		}

		/// <summary>
		/// The current-user configuration wins only when it exists and is enabled; a disabled or
		/// absent current-user entry falls through to the local-machine one. Enabled is only ever
		/// set to true here, and any exception is logged rather than rethrown.
		/// </summary>
		private void LoadClientCertificate()
		{
			try
			{
				ClientCertificateSettings certificateConfig = LoadCertificateConfig(Registry.CurrentUser);
				bool flag = false;
				if (certificateConfig != null && certificateConfig.Enabled)
				{
					log.Info("Applying client certificate found on HKCU");
					flag = true;
					FindCertificate(certificateConfig, StoreLocation.CurrentUser);
				}
				else
				{
					certificateConfig = LoadCertificateConfig(Registry.LocalMachine);
					if (certificateConfig != null)
					{
						if (certificateConfig.Enabled)
						{
							log.Info("Applying client certificate found on HKLM");
							flag = true;
							FindCertificate(certificateConfig, StoreLocation.LocalMachine);
						}
					}
				}
				if (ClientCertificate != null)
				{
					log.Info("Client certificate was loaded.");
					Enabled = true;
				}
				else if (flag)
				{
					// certificateConfig is non-null here because flag is only set after an enabled
					// configuration was found.
					log.Error("Configured client certificate for thumbprint " + certificateConfig.Thumbprint + " was either not found or is invalid.");
				}
			}
			catch (Exception ex)
			{
				log.Error("Error when loading client certificate.", ex);
			}
		}

		/// <summary>
		/// Takes the first match by thumbprint in the personal store and keeps it only if it has a
		/// private key, since signing needs one; otherwise ClientCertificate keeps its current
		/// value.
		/// </summary>
		private void FindCertificate(ClientCertificateSettings c, StoreLocation location)
		{
			X509Store x509Store = new X509Store(StoreName.My, location);
			x509Store.Open(OpenFlags.ReadOnly);
			X509Certificate2Collection x509Certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByThumbprint, c.Thumbprint, false);
			X509Certificate2 x509Certificate = (x509Certificate2Collection.Count > 0) ? x509Certificate2Collection[0] : null;
			x509Store.Close();
			if (x509Certificate?.PrivateKey != null)
			{
				ClientCertificate = x509Certificate;
			}
		}

		/// <summary>
		/// Returns null when the subkey is missing or the thumbprint is null or empty. Enabled is
		/// true only when the value converts to exactly 1; a missing value defaults to 0, meaning
		/// disabled.
		/// </summary>
		private ClientCertificateSettings LoadCertificateConfig(RegistryKey baseKey)
		{
			using (RegistryKey registryKey = baseKey.OpenSubKey("Software\\CalnoRix\\ZalriVio\\ClientCert"))
			{
				if (registryKey == null)
				{
					return null;
				}
				bool flag = Convert.ToInt32(registryKey.GetValue("Enabled", 0)) == 1;
				string text = Convert.ToString(registryKey.GetValue("Thumbprint"));
				if (string.IsNullOrEmpty(text))
				{
					return null;
				}
				log.Debug(string.Format("Client certificate read. Enabled={0} Thumbprint={1} key={2}", flag, text, baseKey.Name));
				return new ClientCertificateSettings
				{
					Enabled = flag,
					Thumbprint = text
				};
			}
		}

		private void InitiateKeyExchange()
		{
			try
			{
				CspParameters parameters = new CspParameters
				{
					ProviderType = 1,
					Flags = CspProviderFlags.UseArchivableKey,
					KeyNumber = 1
				};
				lock (_RSAProviderLock)
				{
					// A new key pair is generated on each call, and only the public part
					// (includePrivateParameters false) is exported and published as Base64 in
					// KeyExchangePublicKey.
					sessionKeyDecryptionProvider = new RSACryptoServiceProvider(KeyExchangeKeySize, parameters);
					byte[] inArray = sessionKeyDecryptionProvider.ExportCspBlob(includePrivateParameters: false);
					KeyExchangePublicKey = Convert.ToBase64String(inArray);
				}
			}
			catch (Exception ex)
			{
				log.Error("Failed to initiate key exchange RSA provider.", ex);
			}
		}

		private void InitBuiltinRsaProvider()
		{
			try
			{
				builtinRsaEncryptor = new paEncryptor(ClientResources.paClientParams_enc);
			}
			catch (Exception ex)
			{
				log.Error("Failed to load builtin RSA provider", ex);
			}
		}

		public void Load()
		{
			LoadClientCertificate();
			InitiateKeyExchange();
			InitBuiltinRsaProvider();
		}

		/// <summary>
		/// Requires a successful Load; before it, or if creating the provider failed, the field is
		/// still null. OAEP padding is used for decryption.
		/// </summary>
		public byte[] DecryptSessionKey(byte[] blob)
		{
			lock (_RSAProviderLock)
			{
				return sessionKeyDecryptionProvider.Decrypt(blob, fOAEP: true);
			}
		}

		/// <summary>
		/// A null policy is treated as empty and falls to the built-in signer. "required" without a
		/// loaded certificate, or "keypair" without an initialized key pair, returns an empty list
		/// rather than throwing. Any failure is rethrown wrapped in a generic exception.
		/// </summary>
		public List<AuthorizedClaim> GenerateClaims(string claim, AgentChannelInfo agentInfo, string policy)
		{
			try
			{
				List<AuthorizedClaim> list = new List<AuthorizedClaim>();
				switch (policy ?? string.Empty)
				{
					case "required":
						if (Enabled)
						{
							AuthorizedClaim authorizedClaim = GenerateClaim(claim, agentInfo, (byte[] hash, string hashNameOid) => ((RSACryptoServiceProvider)ClientCertificate.PrivateKey).SignHash(hash, hashNameOid));
							authorizedClaim.Thumbprint = ClientCertificate.Thumbprint;
							list.Add(authorizedClaim);
						}
						break;
					case "keypair":
						if (OrgKeyPairProvider.KeyPairInitialized)
						{
							AuthorizedClaim authorizedClaim = GenerateClaim(claim, agentInfo, (byte[] hash, string hashNameOid) => OrgKeyPairProvider.SignHash(hash, hashNameOid));
							authorizedClaim.KeypairHash = OrgKeyPairProvider.GetPublicKeyHash();
							list.Add(authorizedClaim);
						}
						break;
					default:
						list.Add(GenerateClaim(claim, agentInfo, (byte[] hash, string hashNameOid) => builtinRsaEncryptor.SignHash(hash, hashNameOid)));
						break;
				}
				return list;
			}
			catch (Exception ex)
			{
				throw new Exception("Failed to generate authentication claim.", ex);
			}
		}

		public AuthorizedClaim GenerateClaim(string claim, AgentChannelInfo agentInfo, Func<byte[], string, byte[]> signer)
		{
			ISymmetricEncryption symmetricEnryptor = agentInfo.SymmetricEnryptor;
			AuthorizedClaim authorizedClaim = new AuthorizedClaim
			{
				Claim = claim,
				SessionId = symmetricEnryptor.SessionId,
				OrganizationId = agentInfo.UserInfo.OrgId.ToString(),
				TargetMachine = agentInfo.AgentInfo.MachineName
			};
			// WrapClaim runs before TimetampUTC and HashAlg are assigned, and its result replaces
			// Claim, so the signed text is the wrapped form.
			authorizedClaim.Claim = authorizedClaim.WrapClaim();
			authorizedClaim.TimetampUTC = DateTime.UtcNow;
			authorizedClaim.HashAlg = "SHA1";
			HashAlgorithm hashAlgorithm = HashAlgorithm.Create(authorizedClaim.HashAlg);
			string hashNameOid = CryptoConfig.MapNameToOID(authorizedClaim.HashAlg);
			// The hash covers the UTF-16 bytes of the wrapped claim, so a verifier must encode the
			// text the same way.
			byte[] bytes = Encoding.Unicode.GetBytes(authorizedClaim.Claim);
			byte[] hash = hashAlgorithm.ComputeHash(bytes);
			byte[] inArray;
			lock (_SignLock)
			{
				inArray = signer(hash, hashNameOid);
			}
			// The raw signature is encrypted with the session's symmetric encryptor before Base64
			// encoding, so only a party holding that session key can read it.
			byte[] blob = symmetricEnryptor.Encrypt(inArray);
			authorizedClaim.Signature = Convert.ToBase64String(blob);
			return authorizedClaim;
		}

		private class ClientCertificateSettings
		{
			public bool Enabled { get; set; }

			public string Thumbprint { get; set; }
		}
	}
}
