using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Exposes the methods of the columns menu options info provider.
    /// </summary>
    internal interface WVK
    {
        /// <summary>
        /// Tells whether the option is one of the default options.
        /// </summary>
        bool I(string option); // IsDefaultOption
        IReadOnlyCollection<string> R(bool filtered); // DefaultFilteredUserMenuOptions
    }
}
