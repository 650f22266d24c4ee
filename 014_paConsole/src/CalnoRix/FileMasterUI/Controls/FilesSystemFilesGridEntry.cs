/*
 * Holds one file-system entry's details, all as strings except an integer image index, in private
 * fields behind public get/set properties. Nothing is parsed, validated or derived. Values arrive
 * either all at once through the seventeen-argument constructor or one at a time through the
 * setters after the empty constructor. Properties do not depend on each other, so they can be set
 * in any order.
 */
using System;


using LibUserManagement;
using CalnoRix.ZalriVio.Store;
using DevComponents.DotNetBar;
using CalnoRix.LIB;
using log4net.Core;
namespace CalnoRix.FileMasterUI.Controls
{
    public class FilesSystemFilesGridEntry
    {
        /// <summary>
        /// Each backing field is reached only through its property below, and some names differ:
        /// FQDN uses m_sFile, Exist uses m_sCreated and Attributes uses m_sAtrr.
        /// </summary>
        string m_sFolder;
        string m_sFile;
        int m_nImage;
        string m_sRoot;
        string m_sCreated;
        string m_sSize;
        string m_sCreationTime;
        string m_sModificationTime;
        string m_sVersion;
        string m_sAtrr;
        string m_sPath;
        string m_sOwner;
        string m_sFullControl;
        string m_sModify;
        string m_sReadExecute;
        string m_sRead;
        string m_sWrite;
        /// <summary>
        /// Leaves every string null and Image at zero until the setters are called.
        /// </summary>
        public FilesSystemFilesGridEntry()
        {
        }
        /// <summary>
        /// Arguments are positional, and path comes fifth (after root) while attributes comes
        /// before version, so passing them in property-declaration order would swap Version and
        /// Attributes.
        /// </summary>
        public FilesSystemFilesGridEntry(string folder, string FQDN, int image, string root, string path , string exist, string sizeFile,string creationTime,string modificationTime, string attributes, string version,string owner,  string fullControl, string modify, string readExecute, string read,  string write)
        {
            Folder = folder;
            // The parameter has the same name as the property, so the this qualifier is needed; a
            // bare FQDN = FQDN would assign the parameter to itself.
            this.FQDN = FQDN;
            Image = image;
            Root = root;  
            Exist = exist;
            // sizeFile, like the two time values, is kept as the caller's text with no formatting
            // or checks.
            Size = sizeFile;
            CreationTime= creationTime;
            ModificationTime = modificationTime;
            Version = version;
            Attributes = attributes;
            Path = path;
            Owner = owner;
            // The five permission strings are stored exactly as given, with no check that they
            // agree with each other.
            FullControl= fullControl ;
            Modify =modify;
            ReadExecute= readExecute ; 
            Read =read ;
                Write =write ; 

        }

        public string Folder
        {
            get { return m_sFolder; }
            set { m_sFolder = value; }
        }

        public string FQDN
        {
            get { return m_sFile; }
            set { m_sFile = value; }
        }

        public int Image
        {
            get { return m_nImage; }
            set { m_nImage = value; }
        }
        public string Root
        {
            get { return m_sRoot; }
            set { m_sRoot = value; }
        }

        /// <summary>
        /// Stored in m_sCreated and receives the constructor's exist argument.
        /// </summary>
        public string Exist
        {
            get { return m_sCreated; }
            set { m_sCreated = value; }
        }

        public string Size
        {
            get { return m_sSize; }
            set { m_sSize = value; }
        }

        public string CreationTime
        {
            get { return m_sCreationTime; }
            set { m_sCreationTime = value; }
        }

        public string ModificationTime
        {
            get { return m_sModificationTime; }
            set { m_sModificationTime = value; }
        }

        public string Version
        {
            get { return m_sVersion ; }
            set { m_sVersion  = value; }
        }

        public string Attributes
        {
            get { return m_sAtrr;}
            set { m_sAtrr = value; }
        }

        public string Path
        {
            get { return m_sPath; }
            set { m_sPath = value;}
        }
        public string Owner
        {
            get { return m_sOwner; }
            set { m_sOwner = value; }
        }
        public string FullControl
        {
            get { return m_sFullControl; }
            set { m_sFullControl = value; }
        }
        public string Modify
        {
            get { return m_sModify; }
            set { m_sModify = value; }
        }
        public string ReadExecute
        {
            get { return m_sReadExecute; }
            set { m_sReadExecute = value; }
        }
        public string Read
        {
            get { return m_sRead; }
            set { m_sRead = value; }
        }
        public string Write
        {
            get { return m_sWrite; }
            set { m_sWrite = value; }
        }
    }
}
