/*
 * An HDX session record for a NetScaler resource, built from NetScalerCreationParams, whose
 * identity and display names come from its HDXSessionUsername and HDXSessionNetScalerName property
 * values.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Common.Extensions;
using System;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paHDXSessionRecord : paNetScalerResourceRecord
    {
        public paHDXSessionRecord(NetScalerCreationParams p) : base(p)
        { }

        public override eEntityType EntityType => eEntityType.HDXSession;

        public override string Identity
        {
            get
            {
                // Convert.ToString turns a null Value into an empty string, so a missing username
                // gives "HDXSession Username: " instead of an exception.
                return $"HDXSession Username: {Convert.ToString(Properties["HDXSessionUsername"].Value)}";
            }
        }

        public override string NameColumn => Properties["HDXSessionNetScalerName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                try
                {
                    return $"NetScaler Name: {Properties["HDXSessionNetScalerName"].Value.ToString()}, Username: {Properties["HDXSessionUsername"].Value.ToString()}";

                }
                catch
                {
                    // Any exception while reading either property, such as a null Value, yields an
                    // empty name instead of reaching the caller.
                    return string.Empty;
                }
            }
        }
    }
}
