namespace CalnoRix.Common
{
    using System;

    public class UserUtils
    {
        /// <summary>
        /// Input is trimmed first; the outs start null, so the early false returns leave both null.
        /// </summary>
        public static bool ExtractUserAndDomain(out string user, out string domain, string OriginalUser)
        {
            user = domain = null;
            if (string.IsNullOrWhiteSpace(OriginalUser))
            {
                return false;
            }
            OriginalUser = OriginalUser.Trim();
            int slash = OriginalUser.IndexOf('\\');
            if (slash >= 0)
            {
                if (slash == OriginalUser.Length - 1)
                {
                    return false;
                }
                // More than one backslash is rejected; a leading one, as in "\bob", gives an empty
                // domain.
                if (OriginalUser.IndexOf('\\', slash + 1) >= 0)
                {
                    return false;
                }
                domain = OriginalUser.Substring(0, slash);
                user = StripUpnSuffix(OriginalUser.Substring(slash + 1));
                return !string.IsNullOrEmpty(user);
            }
            int at = OriginalUser.IndexOf('@');
            // Splits at the first '@', so "a@b@c" gives user "a" and domain "b@c"; an '@' at
            // either end fails.
            if ((at > 0) && (at < OriginalUser.Length - 1))
            {
                user = OriginalUser.Substring(0, at);
                domain = OriginalUser.Substring(at + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves both values unchanged when user is empty or cannot be parsed.
        /// </summary>
        public static void NormalizeCredentialParts(ref string user, ref string domain)
        {
            string normalizedUser;
            string normalizedDomain;
            if (string.IsNullOrEmpty(user))
            {
                return;
            }
            if (user.IndexOf('\\') >= 0)
            {
                // A domain taken from the backslash form replaces the given one unless it is
                // empty.
                if (ExtractUserAndDomain(out normalizedUser, out normalizedDomain, user))
                {
                    user = normalizedUser;
                    if (!string.IsNullOrEmpty(normalizedDomain))
                    {
                        domain = normalizedDomain;
                    }
                }
            }
            else if (user.IndexOf('@') > 0)
            {
                if (ExtractUserAndDomain(out normalizedUser, out normalizedDomain, user))
                {
                    user = normalizedUser;
                    if (string.IsNullOrEmpty(domain) || (domain == "."))
                    {
                        domain = normalizedDomain;
                    }
                }
            }
        }

        private static string StripUpnSuffix(string user)
        {
            int at = user.IndexOf('@');
            if (at > 0)
            {
                return user.Substring(0, at);
            }
            return user;
        }
    }
}
