using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalnoRix.General {
    /// <summary>
    /// Abstract class that represents an LDAP query string based on a certain tree node type.
    /// </summary>
    public abstract class sxLDAPQueryString<T, S> : sxLDAPQueryStringBase<T>
        where S : sxLDAPQueryNode<T>, new()
    {
        #region Private Fields
        /// <summary>
        /// The entire LDAP query string.
        /// </summary>
        private readonly string _sLDAPString;
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// General query string constructor.
        /// </summary>
        /// <param name="sLDAPString">The LDAP query string.</param>
        public sxLDAPQueryString(string sLDAPString, IDictionary<string, bool> expressions = null, bool regexCanBeTransformed = false)
        {
            //Set the LDAP query string.
            _sLDAPString = sLDAPString;

            //Create the top node of the LDAP query that will be populated with all other nodes.
            _root = new S();

            //Give the top node the entire LDAP string, its owner and its parent node.
            _root.sLDAPString = sLDAPString;
            // The owner is attached before Analyze runs so the node can reach the query
            // string while parsing.
            _root.oOwner = this;
            // Built after _root exists because InitializeAttributesRegex calls _root.GetLocation;
            // null when no expressions are given.
            _root.AttributesRegex = InitializeAttributesRegex(expressions, regexCanBeTransformed);

            //Parse the LDAP string.
            _root.Analyze();
        }
        #endregion Constructors

        public string LDAPString
        {
            get { return _sLDAPString; }
        }

        /// <summary>
        /// Determine if whether or not an object satisfies the conditions of the query string.
        /// </summary>
        /// <param name="instance">The object to be evaluated.</param>
        /// <returns>Returns true if the object satisfies the conditions of the query string, or false otherwise.</returns>
        public bool Satisfies(T instance)
        {
            return _root.Satisfies(instance);
        }

        /// <summary>
        /// Maps each attribute name to the distinct case-insensitive patterns its terms produce.
        /// Returns null, not an empty dictionary, when the input is null or empty. An entry is
        /// added only for regular expressions or simple "=" terms with wildcards; other expressions
        /// are skipped.
        /// </summary>
        private Dictionary<string, List<RegexPattern>> InitializeAttributesRegex(IDictionary<string, bool> attributesForRegex, bool isRegexSimpleExpressionAllowedToBeTransformed)
        {
            if (attributesForRegex == null || attributesForRegex.Count == 0)
            {
                return null;
            }

            var attributesDictionaryWithRegex = new Dictionary<string, List<RegexPattern>>();

            foreach (var expression in attributesForRegex)
            {
                string comparisonTerm;
                string attributeName;
                bool isRegularExpression = expression.Value;
                string expressionName = expression.Key;

                //Get the index and length of the operator.
                var operatorIndex = _root.GetLocation(expressionName, out comparisonTerm);

                // Non-regex expressions without a wildcard, or with an operator other than "=",
                // get no pattern, so plain equality is left to the parse tree.
                if (!isRegularExpression && !IsSimpleMatchWithWildcardsOnly(expressionName, comparisonTerm))
                {
                    continue;
                }

                //Slice the AD attribute from the name.
                attributeName = expressionName.StartsWith("!")
                    ? expressionName.Substring(1, operatorIndex - 1)
                    : expressionName.Substring(0, operatorIndex);

                //Slice the term(RHS) to be compared from the name.
                var term = expressionName.Substring(operatorIndex + comparisonTerm.Length);

                //Adding the new expression to the dictionary.
                if (!attributesDictionaryWithRegex.ContainsKey(attributeName))
                {
                    attributesDictionaryWithRegex[attributeName] = new List<RegexPattern>();
                }

                // With transformation allowed, the term is first tried as a regular expression; if
                // it does not compile, it is treated as a wildcard term. For example "Jo*"
                // compiles as a regex meaning "J then any number of o", so it is used as written.
                string regexPattern;
                //The user decides is the simple expression (ex: Name=Jo*) needed to be transformed 
                if (isRegularExpression && isRegexSimpleExpressionAllowedToBeTransformed)
                {
                    try
                    {
                        regexPattern = term;
                        new Regex(regexPattern, RegexOptions.IgnoreCase);
                    }
                    catch (Exception)
                    {
                        regexPattern = GetRegexPattern(term);
                    }
                }
                else
                {
                    // Without transformation, a regex term is used exactly as written and would
                    // throw here or below if it does not compile.
                    regexPattern = isRegularExpression ? term : GetRegexPattern(term);
                }

                var regex = new Regex(regexPattern, RegexOptions.IgnoreCase);

                //Ensuring that we don't add the same regex object twice - OOO*,Name=OOO* => adds only one.
                if (!attributesDictionaryWithRegex[attributeName].Exists(tmp => tmp.Regex.ToString().Equals(regexPattern)))
                {
                    attributesDictionaryWithRegex[attributeName].Add(new RegexPattern { ComparisionTerm = term, Regex = regex });
                }
            }
            return attributesDictionaryWithRegex;
        }

        //Checks is the value of the particular attribute is a simple expression with a wildcard. Ex: test*, test
        public bool IsSimpleMatchWithWildcardsOnly(string expression, string comparisonString)
        {
            // True only for "=" comparisons whose expression contains "*" and ends in a letter,
            // digit or "*", for example "Name=Jo*".
            if (expression.Contains("*"))
            {
                if (comparisonString == "=")
                {
                    // Only the last character is tested; other characters in the expression are
                    // not restricted.
                    var regex = new Regex("[a-zA-Z0-9*]$");
                    return regex.IsMatch(expression);
                }
            }
            return false;
        }

        //This method transforms the received comparison term with wildcards to regex pattern.
        //New expression is calculated only if there are wildcards in the expression.
        //Otherwise, the old expression is returned.
        public string GetRegexPattern(string comparisonTerm)
        {
            // Example: "Jo*" becomes "^Jo.*", "*son" becomes ".*son$", and "Smith" becomes
            // "^Smith$". Other regex metacharacters such as "." or "+" are left unescaped.
            comparisonTerm = comparisonTerm.Replace("*", ".*");

            //Replacing "*" with ".*" will gives us something like this: Test*=>Test.*
            //When the regex starts with ".*" we want to keep it that way.but when not.
            //for instance, Test.* which takes all attributes starts Test 
            //We want the ".*" at the begining only if in the original attribute, the wildcards at the biggining. STest* vs *Test
            if (!comparisonTerm.StartsWith(".*"))
            {
                comparisonTerm = "^" + comparisonTerm;
            }
            //When the regex ends with ".*" we want to keep it that way.but when not.
            if (!comparisonTerm.EndsWith(".*"))
            {
                comparisonTerm = comparisonTerm + "$";
            }
            // Each backslash is doubled so it matches a literal backslash instead of starting an
            // escape.
            if (comparisonTerm.Contains("\\"))
            {
                comparisonTerm = comparisonTerm.Replace("\\", "\\\\");
            }
            return comparisonTerm;
        }
    }

    /// <summary>
    /// Holds a compiled pattern together with the raw term it was built from.
    /// </summary>
    public class RegexPattern
    {      
        private string _comparisionTerm;
        private Regex _regex;

        public RegexPattern()
        { }

        public string ComparisionTerm
        {
            get { return _comparisionTerm; } set { _comparisionTerm = value; }
        }

        public Regex Regex
        {
            get { return _regex; } set { _regex = value; }
        }
    }

    /// <summary>
    /// Base class for sxLDAPQueryString which contains all of the data but not the methods.
    /// Useful for creating sxLDAPQueryString instances without a base class.
    /// </summary>
    /// <typeparam name="T">The type of objects evaluated by the query string.</typeparam>
    public abstract class sxLDAPQueryStringBase<T>
    {
        /// <summary>
        /// Set by the derived constructor; null until then.
        /// </summary>
        protected sxLDAPQueryNode<T> _root;
        protected Dictionary<string, sxLDAPQueryNode<T>> _oAtomicNodes;

        protected sxLDAPQueryStringBase()
        {
            //Initialize the dictionary.
            _oAtomicNodes = new Dictionary<string, sxLDAPQueryNode<T>>();
        }

        #region Public Properties

        /// <summary>
        /// The dictionary of atomic sub-strings of the LDAP string (in first key form -- see Parsing Algorithm), mapped to the nodes correlated with each sub-string.
        /// </summary>
        public Dictionary<string, sxLDAPQueryNode<T>> oAtomicNodes
        {
            get { return _oAtomicNodes; }
        }

        /// <summary>
        /// The top node of the sxLDAPQueryNode parse tree.
        /// </summary>
        public sxLDAPQueryNode<T> root
        {
            get {return _root;}
        }
        #endregion
    }
}
