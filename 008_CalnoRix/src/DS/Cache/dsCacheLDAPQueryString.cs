/*
 * Adapts the generic LDAP query string and node types so an LDAP filter can be evaluated against
 * cached directory objects, each node reading its attribute value from a dsCachedObject.
 */
namespace CalnoRix.DS.Cache
{
    public class dsCacheLDAPQueryString : CalnoRix.General.sxLDAPQueryString<dsCachedObject, dsCacheLDAPQueryNode>
    {
        public dsCacheLDAPQueryString(string sLDAPString)
            : base(sLDAPString, null, false)
        {
        }
    }

    public class dsCacheLDAPQueryNode : CalnoRix.General.sxLDAPQueryNode<dsCachedObject>
    {        
        public dsCacheLDAPQueryNode()            
        {
        } 
        
        /// <summary>
        /// Only the first value of a multi-valued attribute is returned; a missing attribute, a
        /// null value list or an empty one all yield null.
        /// </summary>
        protected override string GetInstanceValue(dsCachedObject instance)
        {
            if (instance[_sAttribute] != null)
            {
                if (instance[_sAttribute].lstValues != null)
                {
                    if (instance[_sAttribute].lstValues.Count > 0)
                    {
                        return instance[_sAttribute].lstValues[0];
                    }
                }
            }
            return null;
        }
    }
}
