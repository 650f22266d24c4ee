/*
 * 32-bit FNV-1a hash over a string's UTF-16 code units; null gives 0, and empty gives the offset
 * basis 2166136261.
 */
namespace paConsole.UI.Internal
{
  internal sealed class StringHash
  {
    internal static uint Compute(string text)
    {
      uint hash = 0U;
      if (text != null)
      {
        hash = 2166136261U;
        for (int i = 0; i < text.Length; ++i)
          hash = ((uint) text[i] ^ hash) * 16777619U;
      }
      return hash;
    }
  }
}
