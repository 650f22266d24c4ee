using System;
using System.Diagnostics;
using System.DirectoryServices;
using CalnoRix.General;
using UserManagement.Configuration;

namespace UserManagement
{
    /// <summary>
    /// Wraps the directory entry of one user. Its name and id are read under the attribute names
    /// that the configured SchemaAttributes give. Disposing it disposes that entry.
    /// </summary>
    public class cuUser : IDisposable
    {
        DirectoryEntry _oDE;

        public cuUser(DirectoryEntry oDE)
        {
            _oDE = oDE;
        }

        public string UserName
        {
            get { return Convert.ToString(GetADProp(UserManagementConfiguration.Section.SchemaAttributes.UserName)); }
        }

        /// <summary>
        /// Throws when the id attribute is missing, because a null cannot be made a Guid.
        /// </summary>
        public Guid UserId
        {
            get { return new Guid((byte[])GetADProp(UserManagementConfiguration.Section.SchemaAttributes.UserId)); }
        }

        private object GetADProp(string sPropName)
        {
            try
            {
                return _oDE.InvokeGet(sPropName);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to retrieve property '" + sPropName + "' for object '" + _oDE.Path + "'.", ex);
            }
        }

        public void Dispose()
        {
            try
            {
                if (_oDE != null)
                {
                    _oDE.Dispose();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during dispose cuUser. " + sxDebug.GetRecursiveException(ex));
            }
        }
    }
}
