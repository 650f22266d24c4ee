/*
 * Lists the scopes a search can cover; All comes first, so an unset value equals All.
 */
using License.WS.Shared.Base;
using License.WS.Shared.DataContracts;
using System;
using System.Xml.Serialization;

namespace License.WS.Shared.ZalriVioManager
{
    public enum SearchType
    {
        All,
        User,
        Organization,
        Environment
    }
}
