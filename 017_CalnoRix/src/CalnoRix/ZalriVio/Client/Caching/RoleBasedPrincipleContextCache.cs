/*
 * Turns each PrincipleContext into a string key built from its roles, so contexts with the same
 * role set get the same key in the base expiring cache.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.Caching
{
    public class RoleBasedPrincipleContextCache<TOutput> : MemoryCacheWithExpiration<PrincipleContext, TOutput>
    {
        public RoleBasedPrincipleContextCache(TimeSpan timeToExpiration, Func<PrincipleContext, TOutput> newItemCreator)
            : base(timeToExpiration, newItemCreator, keyGenerator)
        {
        }

        private static string keyGenerator(PrincipleContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Every CUReadOnly context gets one fixed key, whatever its roles.
            if (context.PrincipleType == PrincipleContext.PrincipleTypeCUReadOnly)
                return "CUReadOnlyKey";

            // With no role list, the key falls back to the context's own ToString.
            if (context.UserRoles == null)
                return context.ToString();

            // Sorting by RoleId makes the key independent of order: roles [3, 1] and [1, 3] both
            // give "1, 3".
            return !context.UserRoles.Any()
                ? "EmptyRolesKey"
                : context.UserRoles.OrderBy(x => x.RoleId).Select(x => x.RoleId.ToString()).ConcatToString(", ");
        }
    }
}
