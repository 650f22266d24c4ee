/*
 * Turns a property-access lambda into a dotted member path; for example, x => x.Folder.Name gives
 * "Folder.Name" with path ["Folder", "Name"], while a body that is not a member access gives an
 * empty string and an empty path.
 */
using ZalriVio.Auditing.Interfaces;

namespace App.Auditing.Internal;

internal class MemberPathResolver
{
    public static string GetMemberPath<TSource,
        TResult>(System.Linq.Expressions.Expression<System.Func<TSource, TResult>> expression)
    {
        return GetMemberPath<TSource,
            TResult>(expression, out _);
    }

    public static string GetMemberPath<TSource, TResult>(
        System.Linq.Expressions.Expression<System.Func<TSource, TResult>> expression, out System.Collections.Generic.IEnumerable<string> path)
    {
        // A conversion such as x => (object)x.Id has a Convert body rather than a
        // MemberExpression, so it yields the empty result.
        if (expression.Body is System.Linq.Expressions.MemberExpression memberExpression)
        {
            path = GetMemberNames(memberExpression);
            return string.Join(".", path);
        }

        path = System.Linq.Enumerable.Empty<string>();
        return string.Empty;
    }

    private static System.Collections.Generic.IEnumerable<string> GetMemberNames(System.Linq.Expressions.MemberExpression      memberExpression)
    {
        if (memberExpression == null)
        {
            return System.Linq.Enumerable.Empty<string>();
        }

        // Recursion walks toward the root. The inner expression of x.Folder.Name is x.Folder,
        // whose inner expression is the parameter x, which the 'as' cast turns into null to end
        // the recursion. Each name is appended after its inner part, so the root member comes
        // first.
        return System.Linq.Enumerable.Concat(GetMemberNames(memberExpression.Expression as System.Linq.Expressions.MemberExpression), new[]
        {
            memberExpression.Member.Name
        });
    }
}
