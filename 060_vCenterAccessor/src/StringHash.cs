/*
 * Computes a 32-bit FNV-1a hash of a string, one UTF-16 char per step.
 */
namespace vCenterAccessor
{
	internal sealed class StringHash
	{
		internal static uint Compute(string value)
		{
			uint num = 0U;
			// Null returns 0, while an empty string returns the offset basis.
			if (value != null)
			{
				num = 2166136261U;
				for (int i = 0; i < value.Length; i++)
				{
					num = (value[i] ^ num) * 16777619U;
				}
			}
			return num;
		}
	}
}
