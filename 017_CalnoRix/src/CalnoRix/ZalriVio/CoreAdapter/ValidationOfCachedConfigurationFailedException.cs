/*
 * Exception carrying the module name; the parameterless base constructor leaves Message as the
 * default Exception text.
 */
using System;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ValidationOfCachedConfigurationFailedException : Exception
    {
        private readonly string _moduleName;

        public ValidationOfCachedConfigurationFailedException(string moduleName)
        {
            _moduleName = moduleName;
        }

        public string ModuleName
        {
            get { return _moduleName; }
        }
    }
}
