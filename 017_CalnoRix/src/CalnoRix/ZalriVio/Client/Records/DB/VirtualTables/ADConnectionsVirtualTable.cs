/*
 * Exposes the cached Active Directory connections as a virtual table named ADConnections, one row
 * per connection returned by Discover. DefineFields maps each column to a property of the
 * ADConnection row, and the UPN suffix column looks up the matching domain in the same cache
 * through GetSuffixes.
 */
using System;
using System.Collections.Generic;
using CalnoRix.DS.Cache;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.DS;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class ADConnectionsVirtualTable : VirtualTableBase
    {
        /// <summary>
		/// Default ctor 
		/// </summary>
        public ADConnectionsVirtualTable()
        {
        }

        public override System.Collections.IEnumerable Discover()
        {
            return dsCache.Domains.GetADConnections();
        }

        /// <summary>
        /// Gets the table's exact name
        /// </summary>
        public override string Name
        {
            get { return "ADConnections"; }
        }
	
        /// <summary>
        /// Gets information of the fields in the table.
        /// Each row in the returned table describes a field
        /// in the inheriting class table.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<ADConnection, string>(builder, "Domain", v => v.FQDN);
            Define<ADConnection, bool>(builder, "IsPrimary", v => v.IsPrimary);
            Define<ADConnection, string>(builder, "CredentialKey", v => v.CredentialKey);
            Define<ADConnection, string>(builder, "SiteId", v => v.SiteId);
            Define<ADConnection, string>(builder, "SiteName", v => v.SiteName);
            Define<ADConnection, string>(builder, "CredsName", v => v.FriendlyName);
            Define<ADConnection, bool>(builder, "HasCreds", v => v.HasCredentials);
            // The domain's suffixes are joined with semicolons, so suffixes "a.com" and "b.com"
            // give "a.com;b.com", and a failed lookup gives empty text.
            Define<ADConnection, string>(builder, "UPNSuffixes", v => string.Join(";", GetSuffixes(v)));
            Define<ADConnection, bool>(builder, "MarkedForDeletion", v => v.IsAssociatedWithDeletedSite);
        }

        private static IEnumerable<string> GetSuffixes(ADConnection adConnection)
        {
            // Any exception from looking up the domain by FQDN or reading its suffixes is
            // swallowed, so one bad connection still yields a row, just with no suffixes.
            try
            {
                return dsCache.Domains.GetDomain(adConnection.FQDN).GetUPNSuffixes();
            }
            catch (Exception ex)
            {
                return new string[] { };
            }
        }
    }
}
