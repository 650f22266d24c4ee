/*
 * Encrypts and decrypts raw bytes and reports an integer render type.
 */
namespace CalnoRix.Configuration.Security
{
	public interface ICypherDataRenderProvider
	{
		byte[] Encrypt(byte[] input);
		byte[] Decrypt(byte[] input);
		int GetRenderType();
	}
}
