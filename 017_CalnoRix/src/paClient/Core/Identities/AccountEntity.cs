/*
 * Abstract account base: identifier, display name and type, settable only from derived classes.
 */
using System;

namespace paClient.Core.Identities
{
    public abstract class AccountEntity
    {
        protected AccountEntity(){}
        public String Id { get; protected set; }
        public string DisplayName { get; protected set; }
        public string Type { get; protected set; }
    }
}
