/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 characters, returning 0 for null input.
 */
namespace Monitoring
{
    internal sealed class Fnv1aHash
    {
        internal static uint ComputeHash(string value)
        {
            uint hash=default(uint);
            if(value == null)
                return hash;

            else
            {
                hash=2166136261u;

                // An empty string skips the loop and returns the offset basis 2166136261.
                for(int i=0; i < value.Length; i++)
                    hash=(value[i] ^ hash) * 16777619u;
                
            }

            return hash;
        }
    }
}
