/*
 * Base for folder path builders, keeping the organization name lowercased for subclasses.
 */
namespace A
{
    internal abstract class QFY<TSource>
    {
        public abstract string N(TSource source);

        public QFY(string orgName) => _orgNameLowerCase = orgName.ToLower();

        protected string _orgNameLowerCase { get; set; }
    }
}
