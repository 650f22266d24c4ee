/*
 * Abstract base that holds one DirectoryEntry for directory-backed keys and values. It provides
 * the display name, delete, rename and one-time disposal, while derived classes supply Path.
 */
using System;
using System.DirectoryServices;
using CalnoRix.General;
namespace CalnoRix.DS
{
    public abstract class dsDirectoryItem
    {
        protected DirectoryEntry _oDE;

        protected dsDirectoryItem()
        {

        }

        protected dsDirectoryItem(dsDomain oDom)
        {

        }

        protected dsDirectoryItem(DirectoryEntry oDE)
        {
            _oDE = oDE;
        }

        protected dsDirectoryItem(DirectoryEntry oDE,dsDomain oDom)
        {

        }

        /// <summary>
        /// Implements Object Dispose pattern.
        /// Indicates whether the object was disposed.
        /// </summary>
        private bool _bDisposed;

        #region Destructor
        ~dsDirectoryItem() 
        {
            this.Dispose(false);
        }
        #endregion

        public abstract string Path { get; }

        public string Name 
        {
            get 
            {
                // Strips a leading relative-name prefix, so "CN=Settings" becomes "Settings";
                // names without "cn=" are returned unchanged.
                if (_oDE.Name.ToLower().Contains("cn="))
                    return _oDE.Name.Substring(3);

                return _oDE.Name;
            }
        }

        public DirectoryEntry oDE 
        {
            get { return _oDE; }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public void Delete() 
        {
            try 
            {
                // Removes the entry together with all its children.
                _oDE.DeleteTree();
                _oDE.CommitChanges();
            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occurred while deleting Directory Value '" + this.Name + "'.", exp);
            }
        }

        public void Rename(string sNewName)
        {
            try
            {
                // The new name is applied as cn and committed at once.
                _oDE.Rename("cn=" + sNewName);
                _oDE.CommitChanges();
            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occurred while renaming value '" + this.Name + "' to '" + sNewName + "'.", exp);
            }
        }


        public void Dispose(bool disposing)
        {
            // Disposal runs once; the flag also stops the finalizer from disposing the entry a
            // second time.
            if (_bDisposed)
                return;

            _bDisposed = true;

            GC.SuppressFinalize(this);

            if (_oDE != null)
                _oDE.Dispose();
        }
    }
}
