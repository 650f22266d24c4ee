using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace CalnoRix.DS
{
    /// <summary>
    /// An attribute of a forest's schema. An attribute that cannot be bound keeps the reason in
    /// sLastError instead of throwing.
    /// </summary>
    public class dsAttribute
    {
        private ActiveDirectorySchemaProperty _oSchemaProperty;
        private string _sLastError;
        private bool? _bIsSystem;

        public dsAttribute(ActiveDirectorySchemaProperty oSchemaProperty)
        {
            _oSchemaProperty = oSchemaProperty;
        }

        public dsAttribute(string sForestName, string sAttributeName)
        {
            try
            {
                _oSchemaProperty = ActiveDirectorySchema.GetSchema(new DirectoryContext(DirectoryContextType.Forest, sForestName)).FindProperty(sAttributeName);
            }
            catch (Exception ex)
            {
                _sLastError = ex.Message;
            }
        }

        public string sLastError
        {
            get { return _sLastError; }
        }

        public string sName
        {
            get { return _oSchemaProperty.Name; }
        }

        public bool IsSingleValue
        {
            get { return _oSchemaProperty.IsSingleValued; }
        }

        /// <summary>
        /// Only the system may write the attribute (its schema entry's systemOnly).
        /// </summary>
        public bool IsSystem
        {
            get
            {
                if (_bIsSystem == null)
                {
                    using (DirectoryEntry oEntry = _oSchemaProperty.GetDirectoryEntry())
                        _bIsSystem = Convert.ToBoolean(oEntry.Properties["systemOnly"].Value);
                }
                return _bIsSystem.Value;
            }
        }

        public bool IsString
        {
            get { return IsStringSyntax(_oSchemaProperty.Syntax); }
        }

        public static bool IsStringSyntax(ActiveDirectorySyntax eSyntax)
        {
            switch (eSyntax)
            {
                case ActiveDirectorySyntax.CaseExactString:
                case ActiveDirectorySyntax.CaseIgnoreString:
                case ActiveDirectorySyntax.DirectoryString:
                case ActiveDirectorySyntax.IA5String:
                case ActiveDirectorySyntax.NumericString:
                case ActiveDirectorySyntax.PrintableString:
                    return true;
                default:
                    return false;
            }
        }
    }
}
