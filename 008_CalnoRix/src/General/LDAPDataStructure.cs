/*
 * Parses an LDAP-style filter string such as "(&(cn=a*)(!(age<5)))" into a tree of nodes and tests
 * instances of T against it. A base node strips one pair of parentheses: a plain condition becomes
 * an atomic node, and a leading '&', '|' or '!' creates one sxLDAPQueryOperator child. That child
 * splits its text into parenthesized operands and builds each one from the owner's root, so every
 * node gets the root's type and its GetInstanceValue. Atomic nodes record themselves in the
 * owner's oAtomicNodes registry, where Equals nodes are preferred. Satisfies walks the tree, and
 * atomic nodes compare values case-insensitively through ComparationOperator, with an optional
 * regex match for Equals.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalnoRix.General
{
    /// <summary>
    /// Subclasses supply GetInstanceValue, whose result is compared with the node's comparable
    /// value. Nodes must have oOwner set before Analyze, because parsing uses the owner's root and
    /// registry.
    /// </summary>
    public abstract class sxLDAPQueryNode<T>
    {
        protected abstract string GetInstanceValue(T instance);

        #region Variables Members

        protected sxLDAPQueryStringBase<T> _oOwner = null;

        protected bool _bAtomic;
        protected string _sAttribute;
        protected string _sComparableValue;
        protected ComparationOperator _oOperator;

        /// <summary>
        /// Maps an attribute name to its regex patterns. Only Equals comparisons consult it, and
        /// the lookup uses the attribute exactly as written, without lower-casing.
        /// </summary>
        protected Dictionary<string, List<RegexPattern>> _attributesRegex;

        /// <summary>
        /// Holds the text still to be parsed. Analyze overwrites it with the inner condition when
        /// it strips one pair of parentheses.
        /// </summary>
        protected string _sLADPString;

        #endregion ..

        #region Public Properties

        public sxLDAPQueryStringBase<T> oOwner
        {
            get { return _oOwner; }
            set { this._oOwner = value; }
        }

        public string sLDAPString
        {
            get { return _sLADPString; }
            set { _sLADPString = value; }
        }

        #endregion ..

        public Dictionary<string, List<RegexPattern>> AttributesRegex
        {
            get { return _attributesRegex; }
            set { _attributesRegex = value; }
        }
        /// <summary>
        /// For example, "cn=abc" gives true, while "cn=ab*", "cn=a?c" and any non-atomic node give
        /// false.
        /// </summary>
        public bool IsEqualConditionWithoutWildcard
        {
            get
            {
                if (!_bAtomic) return false;

                if (this._oOperator.ComparisonType == eComparationEnum.Equals)
                {
                    if (!_sComparableValue.Contains("*") && !_sComparableValue.Contains("?")) return true;
                }

                return false;
            }
        }

        public bool IsEqualCondition
        {
            get
            {
                if (!_bAtomic) return false;

                return (this._oOperator.ComparisonType == eComparationEnum.Equals);
            }
        }

        public string sAttribute
        {
            get { return this._sAttribute; }
        }
        public string sComparableValue
        {
            get { return this._sComparableValue; }
        }
        /// <summary>
        /// Only '*' counts here, whereas IsEqualConditionWithoutWildcard also treats '?' as a
        /// wildcard. Calling this on a node that has no comparable value throws.
        /// </summary>
        public bool ContainsWildcard()
        {
            if (_sComparableValue.Contains("*"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Atomic and base nodes report None; only sxLDAPQueryOperator reports its And, Or or Not.
        /// </summary>
        public eQueryOperator Operator
        {
            get
            {
                sxLDAPQueryOperator<T> oOperator = this as sxLDAPQueryOperator<T>;

                if (oOperator == null) return eQueryOperator.None;

                return oOperator.GetOperator();

            }
        }

        public bool Atomic
        {
            get { return this._bAtomic; }
        }

        public eComparationEnum eComparationOperator
        {
            get
            {
                if (this._oOperator != null)
                    return this._oOperator.ComparisonType;
                return eComparationEnum.None;
            }
        }

        /// <summary>
        /// An operator node holds one child per operand. A non-atomic base node holds the single
        /// operator node that Analyze created.
        /// </summary>
        protected List<sxLDAPQueryNode<T>> _lstChildren = new List<sxLDAPQueryNode<T>>();

        public List<sxLDAPQueryNode<T>> GetChildren()
        {
            return _lstChildren;
        }

        /// <summary>
        /// An empty filter matches every instance. A non-atomic base node asks only its first
        /// child, which is the one operator node Analyze adds, and with no child it fails.
        /// </summary>
        public virtual bool Satisfies(T instance)
        {
            if (string.IsNullOrEmpty(this._sLADPString))
                return true;
            else
            {
                if (this._bAtomic)
                {
                    string sInstanceValue = this.GetInstanceValue(instance);

                    return this._oOperator.Compare(_sAttribute, sInstanceValue, _sComparableValue, this._attributesRegex);
                }
                else            //// Not Atomic
                {
                    if (_lstChildren.Count > 0)
                    {
                        return _lstChildren[0].Satisfies(instance);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the runtime type,
        /// so a root used as a prototype must have one.
        /// </summary>
        internal sxLDAPQueryNode<T> CreateNewInstance()
        {
            return (sxLDAPQueryNode<T>)System.Activator.CreateInstance(this.GetType());
        }

        internal virtual void Analyze()
        {
            if (string.IsNullOrEmpty(this._sLADPString)) return;

            // Text without an opening parenthesis, such as "cn=abc", is read as a bare condition.
            if (this._sLADPString[0] != '(')
            {
                ExtractAtomicValue();
                return;
            }

            if (!_sLADPString.EndsWith(")")) throw new InvalidLDAPStringException("Missing ')'");

            // For "(&(a=1)(b=2))" (13 chars), nLength is 12, and with '&' at index 1 the operands
            // start at 2, so Substring(2, 10) yields "(a=1)(b=2)". For "(a=1)" the start is 1 and
            // Substring(1, 3) yields "a=1".
            int nLength = _sLADPString.Length - 1;   //// Point to the last char ==> ')'

            eQueryOperator eType = GetOperatorType(_sLADPString[1]);
            int nConditionStartIndex = eType != eQueryOperator.None ? 2 : 1;

            string sChildrenValue = _sLADPString.Substring(nConditionStartIndex, nLength - nConditionStartIndex);
            sxLDAPQueryNode<T> child = null;

            if (eType == eQueryOperator.None)
            {
                this._sLADPString = sChildrenValue;
                ExtractAtomicValue();
            }
            else
            {
                child = new sxLDAPQueryOperator<T>(sChildrenValue, this._oOwner, eType);
                _lstChildren.Add(child);
            }
        }

        /// <summary>
        /// True only when exactly one attribute has regex entries and one of its lists holds
        /// exactly one pattern, whose term equals this node's comparable value.
        /// </summary>
        public bool IsAtomicAndRegex()
        {
            if (this.AttributesRegex == null || this.AttributesRegex.Count != 1) return false;

            foreach (List<RegexPattern> item in this.AttributesRegex.Values)
            {
                if (item.Count == 1)
                {
                    if (item[0].ComparisionTerm == this._sComparableValue)
                        return true;
                }
            }

            return false;
        }

        #region Query false to locate Atomic values for searching

        /// <summary>
        /// For "cn&gt;=5", GetOperatorLocation returns 2 with "&gt;=", so the attribute is "cn" and
        /// the comparable value is "5".
        /// </summary>
        void ExtractAtomicValue()
        {
            _bAtomic = true;

            string sComparationString;
            int nOperatorLocation = GetOperatorLocation(out sComparationString);

            // An operator at the very end is accepted only for "=", so "cn=" compares against an
            // empty value while "cn>=" throws.
            if (nOperatorLocation == _sLADPString.Length - sComparationString.Length)
            {
                if (sComparationString != "=")
                {
                    throw new InvalidLDAPStringException("Improper use of '" + sComparationString + "'. missing value to compare to. (" + _sLADPString + ")");
                }
            }
            this._oOperator = new ComparationOperator(sComparationString);
            _sAttribute = _sLADPString.Substring(0, nOperatorLocation);
            CheckAttribute();

            _sComparableValue = _sLADPString.Substring(nOperatorLocation + sComparationString.Length);

            // The first node seen for a lower-cased attribute is registered. The block below lets
            // a later Equals node replace a registered non-Equals node, but not the reverse.
            string sAttributeLow = _sAttribute.ToLower();
            if (!_oOwner.oAtomicNodes.ContainsKey(sAttributeLow))
            {
                _oOwner.oAtomicNodes.Add(sAttributeLow, this);
            }

            if (this.IsEqualCondition)
            {
                //// Equal condition hase higher pirority
                //// All others will replace if equals nodes exist for the attribute
                if (!_oOwner.oAtomicNodes[sAttributeLow].IsEqualCondition)
                    _oOwner.oAtomicNodes[sAttributeLow] = this;
            }

        }

        /// <summary>
        /// A leading '!' sets NegationMark to false, which inverts every result of this node. The
        /// '!' stays part of the attribute name and of its registry key. The remaining characters
        /// must be letters, digits, '_', '/' or space.
        /// </summary>
        void CheckAttribute()
        {
            if (string.IsNullOrEmpty(this._sAttribute))
                throw new InvalidLDAPStringException("Invalid attribute name '" + this._sAttribute + "'.");

            int nIndex = 0;
            if (this._sAttribute[0] == '!')
            {
                nIndex = 1;
                this._oOperator.NegationMark = false;
            }

            for (int i = nIndex; i < this._sAttribute.Length; i++)
            {
                if (!(char.IsLetterOrDigit(this._sAttribute[i]) || this._sAttribute[i] == '_' || this._sAttribute[i] == '/' || this._sAttribute[i] == ' '))
                    throw new InvalidLDAPStringException("Invalid attribute name '" + this._sAttribute + "'.");
            }
        }

        private int GetOperatorLocation(out string sComparationString)
        {
            return GetLocation(_sLADPString, out sComparationString);
        }
        /// <summary>
        /// Two-character operators are tried before "=", "&gt;" and "&lt;", so "age&gt;=5" is found
        /// as "&gt;=" rather than as "=" at index 4. Requiring an index above 0 rejects an empty
        /// attribute: "=abc" finds nothing valid and throws.
        /// </summary>
        public int GetLocation(string ldapString, out string sComparationString)
        {
            sComparationString = "<>";
            int nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            sComparationString = "<=";
            nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            sComparationString = ">=";
            nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            sComparationString = "=";
            nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            sComparationString = ">";
            nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            sComparationString = "<";
            nAtomicIndex = ldapString.IndexOf(sComparationString);
            if (nAtomicIndex > 0) return nAtomicIndex;

            throw new InvalidLDAPStringException("Condition must contain one of the following operators: {=,<>,<,>,>=,<=}");
        }

        /// <summary>
        /// Only the character right after the opening parenthesis is checked, so "(&amp;...)" is an
        /// And, while "(cn=x)" gives None and is treated as one condition.
        /// </summary>
        eQueryOperator GetOperatorType(char cFirstChar)
        {
            eQueryOperator eType = eQueryOperator.None;

            switch (cFirstChar)
            {
                case '&': eType = eQueryOperator.And; break;
                case '|': eType = eQueryOperator.Or; break;
                case '!': eType = eQueryOperator.Not; break;
                default: break;
            }
            return eType;
        }

        #endregion

        #region Comparation Operator DataStructure

        /// <summary>
        /// Holds the comparison kind plus NegationMark, which is the value a raw result must equal
        /// to count as a match: true keeps results, false inverts them.
        /// </summary>
        protected class ComparationOperator
        {
            public eComparationEnum ComparisonType;
            bool _bNegationMark;

            internal ComparationOperator(eComparationEnum eFilterType)
            {
                this.ComparisonType = eFilterType;
                this.NegationMark = true;
            }
            internal ComparationOperator(string sComparationString)
                : this(GetComparationEnum(sComparationString))
            { }

            /// <summary>
            /// Finds the pattern whose term equals comparisonTerm exactly and case-sensitively. A
            /// missing dictionary, attribute or pattern gives false, and so does a pattern without
            /// a compiled Regex.
            /// </summary>
            public bool CompareRegexExpression(string attribute, string variable, string comparisonTerm, Dictionary<string, List<RegexPattern>> attributesRegex)
            {
                if (attributesRegex == null || attributesRegex.Count == 0) return false;

                bool rslt = false;
                if (!attributesRegex.ContainsKey(attribute)) return false;

                RegexPattern rp = attributesRegex[attribute].Find(
                    delegate(RegexPattern rgxP)
                    {
                        return rgxP.ComparisionTerm.Equals(comparisonTerm);
                    });

                if (rp == null || rp.Regex == null) return rslt;

                rslt = rp.Regex.IsMatch(variable);

                return rslt == this.NegationMark;
            }

            /// <summary>
            /// A null instance value never matches, whatever the operator or negation. For example,
            /// "abc" against "ABD" under "&lt;" gives a negative Compare result, so Smaller
            /// matches. For Equals, a regex hit forces the result to 0.
            /// </summary>
            public bool Compare(string attribute, string variable, string comparisonTerm, Dictionary<string, List<RegexPattern>> attributesRegex)
            {
                if (variable == null) return false;

                int nResult = string.Compare(variable, comparisonTerm, true);  //// Case Insensitive compare
                if (this.ComparisonType == eComparationEnum.Equals)
                {
                    if (CompareRegexExpression(attribute, variable, comparisonTerm, attributesRegex))
                    {
                        nResult = 0;
                    }
                }

                return IsMatch(nResult);
            }

            public bool NegationMark
            {
                get { return _bNegationMark; }
                set { _bNegationMark = value; }
            }

            /// <summary>
            /// For example, a result of 0 under "&gt;=" gives true; with NegationMark false, the
            /// node reports false. For None, the switch leaves the result false before the negation
            /// check.
            /// </summary>
            public bool IsMatch(int comparerResult)
            {
                bool rslt = false;
                switch (this.ComparisonType)
                {
                    case eComparationEnum.Equals: rslt = (comparerResult == 0); break;
                    case eComparationEnum.NotEquals: rslt = (comparerResult != 0); break;
                    case eComparationEnum.Smaller: rslt = (comparerResult < 0); break;
                    case eComparationEnum.Grater: rslt = (comparerResult > 0); break;
                    case eComparationEnum.SmallerOrEquals: rslt = (comparerResult <= 0); break;
                    case eComparationEnum.GraterOrEquals: rslt = (comparerResult >= 0); break;
                    default: break;
                }

                return rslt == this.NegationMark;
            }
            /// <summary>
            /// Any other string maps to None.
            /// </summary>
            public static eComparationEnum GetComparationEnum(string str)
            {
                eComparationEnum eFilterType = eComparationEnum.None;
                switch (str)
                {
                    case "=": eFilterType = eComparationEnum.Equals; break;
                    case ">": eFilterType = eComparationEnum.Grater; break;
                    case "<": eFilterType = eComparationEnum.Smaller; break;
                    case "<>": eFilterType = eComparationEnum.NotEquals; break;
                    case "<=": eFilterType = eComparationEnum.SmallerOrEquals; break;
                    case ">=": eFilterType = eComparationEnum.GraterOrEquals; break;
                    default: break;
                }

                return eFilterType;
            }
        }

        #endregion End: Comparation Operator DataStructure
    }

    /// <summary>
    /// An inner node that combines its children with And, Or or Not. The base node creates it from
    /// the text that follows the operator character.
    /// </summary>
    public class sxLDAPQueryOperator<T> : sxLDAPQueryNode<T>
    {
        eQueryOperator _eType;

        /// <summary>
        /// Analyze runs inside the constructor, so the NOT arity check below applies only after all
        /// operands are parsed.
        /// </summary>
        public sxLDAPQueryOperator(string sLDAPString, sxLDAPQueryStringBase<T> Owner, eQueryOperator eType)
        {
            _eType = eType;
            _sLADPString = sLDAPString;
            this._oOwner = Owner;
            Analyze();

            if (_eType == eQueryOperator.Not)
            {
                if (_lstChildren.Count > 1) throw new InvalidLDAPStringException("Operator NOT is Unary and may not have more then one argument.");
            }
        }

        /// <summary>
        /// Children come from the owner's root prototype, so each one is of the caller's concrete
        /// node type and shares the root's regex map.
        /// </summary>
        internal override void Analyze()
        {
            if (string.IsNullOrEmpty(_sLADPString)) throw new Exception("Invalid syntax. No real meaning for an empty operator.");

            ///// Atomic value
            if (this._sLADPString[0] != '(')
            {
                sxLDAPQueryNode<T> child = _oOwner.root.CreateNewInstance();
                child.sLDAPString = this._sLADPString;
                child.oOwner = this._oOwner;
                child.AttributesRegex = _oOwner.root.AttributesRegex;
                child.Analyze();
                _lstChildren.Add(child);
                return;
            }

            int nIndex = 0, nTmpIndex;
            // Operands must follow one another directly. Any text between groups, such as a space,
            // fails the '(' check and throws.
            while (nIndex < _sLADPString.Length)
            {
                if (_sLADPString[nIndex] != '(') throw new InvalidLDAPStringException("Missing '('");

                // For "(a=1)(b=2)" starting at 0, the call returns 5, the index just past the
                // matching ')', so the operand is "(a=1)" and the next scan starts at 5.
                nTmpIndex = this.GetAssociatedClosingParenthesis(nIndex);
                if (nTmpIndex < 0) throw new InvalidLDAPStringException("Missing '('");

                int nLength = nTmpIndex - nIndex;
                string sChild = _sLADPString.Substring(nIndex, nLength);

                sxLDAPQueryNode<T> child = _oOwner.root.CreateNewInstance();
                child.sLDAPString = sChild;
                child.oOwner = this._oOwner;
                child.AttributesRegex = _oOwner.root.AttributesRegex;
                child.Analyze();
                _lstChildren.Add(child);

                nIndex = nTmpIndex;
            }

        }

        /// <summary>
        /// Counts parenthesis depth from nStartIndex. It returns the position after the ')' that
        /// brings the depth back to 0, and -1 if the text ends first.
        /// </summary>
        int GetAssociatedClosingParenthesis(int nStartIndex)
        {
            int nLevel = 0;
            int nIndex = nStartIndex;
            while (nIndex < _sLADPString.Length)
            {
                char c = _sLADPString[nIndex];
                switch (c)
                {
                    case '(': nLevel++; break;
                    case ')': nLevel--; break;
                }

                if (nLevel == 0)
                {
                    return ++nIndex;
                }
                else if (nLevel < 0)
                {
                    throw new InvalidLDAPStringException("Missing '(' before ')'.");
                }

                ++nIndex;
            }

            return -1;
        }



        /// <summary>
        /// An operator with no operands throws instead of giving a result. And stops at the first
        /// failing child, Or stops at the first passing child, and Not inverts its only child.
        /// </summary>
        public override bool Satisfies(T instance)
        {
            if (_lstChildren.Count == 0)
                throw new InvalidLDAPStringException("Empty Operator '" + this._eType.ToString() + "'");

            switch (this._eType)
            {
                case eQueryOperator.None: return false;
                case eQueryOperator.And:
                    foreach (var item in _lstChildren) if (!item.Satisfies(instance)) return false;
                    return true;
                case eQueryOperator.Or:
                    foreach (var item in _lstChildren) if (item.Satisfies(instance)) return true;
                    return false;
                case eQueryOperator.Not: return !_lstChildren[0].Satisfies(instance);
            }

            return false;
        }

        public eQueryOperator GetOperator()
        {
            return _eType;
        }

        /// <summary>
        /// Operator nodes never compare values themselves, and their Satisfies override never calls
        /// this.
        /// </summary>
        protected override string GetInstanceValue(T instance)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class InvalidLDAPStringException : Exception
    {
        public InvalidLDAPStringException(string sMessage)
            : this(sMessage, null)
        { }
        public InvalidLDAPStringException(string sMessage, Exception exp)
            : base(sMessage, exp)
        {
            this.HelpLink = "http://technet.microsoft.com/en-us/library/aa996205(EXCHG.65).aspx";
        }


        /// <summary>
        /// Takes the message and the inner exception of exp; exp itself does not become the inner
        /// exception.
        /// </summary>
        public InvalidLDAPStringException(Exception exp)
            : this(exp.Message, exp.InnerException)
        { }
    }
}
