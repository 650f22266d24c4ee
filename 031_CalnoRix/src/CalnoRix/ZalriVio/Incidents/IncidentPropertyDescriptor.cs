/*
 * Describes one incident column: its name, source kind, the type used to show it in the viewer,
 * reader and writer provider names, an encryption flag, whether the viewer shows it, and its grid
 * display settings. The viewer type is kept as a string and resolved into a Type on first read,
 * then cached. Resolution never throws to the caller and falls back to object whenever the name
 * cannot be resolved.
 */
using System;
using System.Linq;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.Incidents
{
    public class IncidentPropertyDescriptor
    {
        private string _Name;
        private eSourcePropertyType _SourceType;
        private Type _ViewerType;
        private string _ViewerTypeName;
        private string _ReaderProviderName;
        private string _WriterProviderName;
        private object  _ViewerValue;
        private bool  _IsEncrypted;
        private bool  _IsInViewer;
        private IncidentPropertyRepository _Reposytory;

        #region *** Class Properties ***

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public eSourcePropertyType SourceType
        {
            get { return _SourceType; }
            set { _SourceType = value; }
        }

        /// <summary>
        /// Resolved once and cached: an empty ViewerTypeName, an exception or a null result all end
        /// in typeof(object). After the first read, changing ViewerTypeName has no effect unless
        /// the internal setter resets the field to null.
        /// </summary>
        public Type ViewerType
        {
            get
            {
              if  (_ViewerType == null)
              {
                  if (string.IsNullOrEmpty(ViewerTypeName))
                  {
                      _ViewerType = typeof(object);
                      return _ViewerType;
                  }
                  try
                  {
                      _ViewerType = this.tryParseViewerType(); 
                  }
                  catch { }

                  if (_ViewerType == null)
                  {
                      _ViewerType = typeof(object); 
                  }
              }
              return _ViewerType;  
            }
            internal set { _ViewerType = value; }
        }

        /// <summary>
        /// Resolution runs in three steps. First, Type.GetType with ignoreCase true handles names
        /// such as "System.DateTime". Second, a name with a comma that failed there is given up on
        /// as object. Third, a bare name is searched for in every loaded assembly.
        /// </summary>
        private Type tryParseViewerType()
        {
            try
            {
                return ((Type.GetType(ViewerTypeName, true, true)));
            }
            catch { }

            // A comma marks an assembly-qualified name that Type.GetType has already rejected, so
            // it is not searched for any further.
            if (ViewerTypeName.Contains(','))
            {
                return typeof(object); 
            }

            try
            {
                //Look for the type in the loaded assemblies.
                Type lookForType = findTypeFromName(ViewerTypeName);
                if (lookForType != null)
                {
                    return lookForType; 
                }
            }
            catch { }
            return typeof(object);

             
        }

        /// <summary>
        /// Returns the first match in AppDomain assembly order, or null when no assembly defines
        /// the name. Unlike the first attempt in tryParseViewerType, Assembly.GetType here matches
        /// case-sensitively.
        /// </summary>
        private static Type findTypeFromName(string requestType)
        {
            Type retVal = null;
            foreach (System.Reflection.Assembly assem in AppDomain.CurrentDomain.GetAssemblies())
            {
                retVal = assem.GetType (requestType);
                if (retVal != null)
                {
                    break;
                }
            }
            return retVal;
        }

        public string ViewerTypeName
        {
            get { return _ViewerTypeName; }
            set { _ViewerTypeName = value; }
        }

        public string ReaderProviderName
        {
            get { return _ReaderProviderName; }
            set { _ReaderProviderName = value; }
        }

        public string WriterProviderName
        {
            get { return _WriterProviderName; }
            set { _WriterProviderName = value; }
        }

        public object  ViewerValue
        {
            get { return _ViewerValue; }
            set { _ViewerValue = value; }
        }

        public bool  IsEncrypted
        {
            get { return _IsEncrypted; }
            set { _IsEncrypted = value; }
        }

        public bool  IsInViewer
        {
            get { return _IsInViewer; }
            set { _IsInViewer = value; }
        }

        /// <summary>
        /// Grid display settings for this column; see IncidentPropertyRepository.
        /// </summary>
        public IncidentPropertyRepository  Repository
        {
            get { return _Reposytory; }
            set { _Reposytory = value; }
        }
        #endregion *** Class Properties ***

      
     }
}
