using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio
{
	/// <summary>
	/// The agents' security key (RSA) kept in the agent settings: its id, key type and key pair.
	/// </summary>
	public class AuthenticationKey
	{
		[ConfigAttribute(IsShouldAudit = false)]
		public string Id { get; set; }

		[ConfigAttribute(IsShouldAudit = false)]
		public int KeyType { get; set; }

		[ConfigAttribute(IsShouldAudit = false)]
		public string KeyPair { get; set; }
	}
}
