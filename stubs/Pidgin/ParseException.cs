// Stands in for Pidgin's ParseException: what ParseOrThrow throws for text the grammar refuses.
using System;

namespace Pidgin
{
    public class ParseException : Exception
    {
        public ParseException(string message) : base(message)
        {
        }
    }
}
