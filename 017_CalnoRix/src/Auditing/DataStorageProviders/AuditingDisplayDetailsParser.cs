/*
 * Turns an audit property bag into a display string, using format templates that are loaded once
 * from an embedded JSON schema resource and keyed by instruction id. The constructor fills the
 * template dictionary. ExtractDisplayMessageFromPropertyBag picks a template and resolves each
 * <optional> segment on its own through ExtractOptionalDisplayMessage. It then resolves the rest
 * of the template the same way. Placeholders are bracketed keys such as [e5], filled with values
 * from the bag.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using FolderTreeSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Auditing.DataStorageProviders
{
	public class AuditingDisplayDetailsParser
	{
		/// <summary>
		/// Maps schema id to format template; Add throws ArgumentException on a duplicate id, which
		/// makes construction fail.
		/// </summary>
		private readonly Dictionary<string, string> _displayDetailsFormats;

		private const string OptionalExpression = "<optional>(.*?\\s.*)\\s*(</optional>)";
		private const string SearchCollectionExpression = @"(\[).*?(])"; //Example: [e5]


		public AuditingDisplayDetailsParser()
		{
			_displayDetailsFormats = new Dictionary<string, string>();
			FetchAuditingDisplaySchema();
		}

		private void FetchAuditingDisplaySchema()
		{
			var displaySchema = JsonConvert.DeserializeObject<JObject[]>(ClientResources.AuditingDisplaySchema);
			foreach (var displaySection in displaySchema)
			{
			    _displayDetailsFormats.Add(displaySection["id"].Value<string>(), displaySection["format"].Value<string>());
			}
		}

		private string BuildSimpleDisplayMessage(Dictionary<string, object> propertyBag)
		{
		    var stringBuilder = new StringBuilder();
            foreach (var property in propertyBag)
            {
                // Example: a bag {a:1, b:2} yields "a:1.b:2.".
                stringBuilder.Append(property.Key + ":" + property.Value + ".");
            }

            return stringBuilder.ToString();
        }

		public string ExtractDisplayMessageFromPropertyBag(string instructionId, Dictionary<string, object> propertyBag)
		{
			if (string.IsNullOrEmpty(instructionId))
			{
				return BuildSimpleDisplayMessage(propertyBag);
			}

			// An id that is not in the schema gives an empty message rather than the simple
			// key:value form.
			if (!_displayDetailsFormats.ContainsKey(instructionId))
			{
				return string.Empty;
			}

			var formatString = _displayDetailsFormats[instructionId];
			var optionalMatches = Regex.Matches(formatString, OptionalExpression);
			if (optionalMatches.Count > 0)
			{
				// A segment with none of its placeholders present in the bag is replaced by empty
				// text, so the words around a missing value disappear with it.
				foreach(var match in optionalMatches)
				{
					formatString = formatString.Replace(match.ToString(), ExtractOptionalDisplayMessage(match.ToString(), propertyBag));
				}
			}

			//First Pass for the rest of the text
			formatString = formatString.Replace(formatString, ExtractOptionalDisplayMessage(formatString, propertyBag));

			return formatString.Trim();
		}

        private string ExtractOptionalDisplayMessage(string formatString, Dictionary<string, object> propertyBag)
		{
			var propMatchCounter = 0;
			foreach (var match in Regex.Matches(formatString, SearchCollectionExpression))
			{
				var extractedWord = match.ToString();
				// Brackets are stripped and the key is lowercased, so [E5] looks up "e5"; bag keys
				// containing capitals never match.
				var matchKey = CleanOptionalKey(extractedWord).ToLower();
				var propertyValue = string.Empty;
				if (propertyBag.ContainsKey(matchKey))
				{
					propMatchCounter ++;
					// A null value counts as a match but is written as empty text; a key absent
					// from the bag is also replaced by empty text but does not count.
					propertyValue = propertyBag[matchKey]?.ToString() ?? "";
				}

				formatString = formatString.Replace(extractedWord, propertyValue);
			}

			// Returns empty when no placeholder matched; otherwise strips any leftover optional
			// tags and brackets.
			return propMatchCounter > 0 ? CleanOptionalKey(formatString) : string.Empty;
		}

		private string CleanOptionalKey(string formatString)
		{
		    return formatString
		        .Replace("<optional>", string.Empty)
		        .Replace("</optional>", string.Empty)
		        .Replace("[", string.Empty)
		        .Replace("]", string.Empty);
		}
    }
}
