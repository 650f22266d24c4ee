/*
 * Converts configuration values to and from protected string form, with optional comparable
 * variants, and converts between cipher and plain strings. It also exposes a checksum and a
 * pluggable enum renderer.
 */
namespace CalnoRix.Configuration.Security
{
	public interface IDataRenderProvider
	{
		string PrepareForSubmission(object data);
		object ParseProtectedData(string cypher);

		string PrepareForSubmission(object data, bool comparable);
		object ParseProtectedData(string cypher, bool comparable);

		string CypherToPlain(string cypher);
		string PlainToCypher(string plain);

		IEnumDataRenderer EnumRenderer { get; set; }

		string GetCheckSum();
	}

}
namespace CalnoRix.Configuration.Security
{
	/// <summary>
	/// Formats enum values to strings and parses them back.
	/// </summary>
	public interface IEnumDataRenderer
	{
		string FormatEnumValue(object value);
		object ParseEnumFormat(string format);
	}
}
