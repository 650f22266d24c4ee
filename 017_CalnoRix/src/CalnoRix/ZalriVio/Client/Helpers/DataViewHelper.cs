/*
 * Escapes text for a DataView LIKE filter: wildcard and bracket characters are wrapped in brackets
 * and single quotes doubled, e.g. 50%'s becomes 50[%]''s.
 */
using System.Text;

namespace CalnoRix.ZalriVio.Client.Helpers
{
	public static class DataViewHelper
	{
		public static string EscapeLikeClauseFilterExpression( string filter )
		{
			StringBuilder builder = new StringBuilder();
			foreach (char c in filter) {
				switch (c) {
					case '%':
					case '*':
					case '[':
					case ']':
						builder.Append( $"[{c}]" );
						break;
					case '\'':
						builder.Append( "''" );
						break;
					default:
						builder.Append( c );
						break;
				}
			}

			return
				  builder.ToString();
		}
	}
}
