using System;
using System.DirectoryServices.ActiveDirectory;

namespace CalnoRix.DS
{
    /// <summary>
    /// A class of a forest's schema. A class that cannot be bound keeps the reason in sLastError
    /// instead of throwing.
    /// </summary>
    public class dsClass
    {
        private ActiveDirectorySchemaClass _oSchemaClass;
        private string _sLastError;

        public dsClass(dsDomain oSchemaPartitionHolder, string sClassName)
        {
            try
            {
                _oSchemaClass = oSchemaPartitionHolder.oForest.Schema.FindClass(sClassName);
            }
            catch (Exception ex)
            {
                _sLastError = ex.Message;
            }
        }

        public dsClass(string sForestName, string sClassName)
        {
            try
            {
                _oSchemaClass = ActiveDirectorySchema.GetSchema(new DirectoryContext(DirectoryContextType.Forest, sForestName)).FindClass(sClassName);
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

        public ActiveDirectorySchemaClass GetSchemaClass()
        {
            return _oSchemaClass;
        }
    }
}
