using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Xml;

namespace libSecureStream
{
    /// <summary>
    /// The one way the program opens, writes and removes files and folders. Every path is made
    /// full first (with '\' read as the separator where the system uses '/'), so a relative or
    /// mixed path always names the same file.
    /// </summary>
    public static class SecureStream
    {
        public static string GetFullPath(string path)
        {
            if (Path.DirectorySeparatorChar != '\\')
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(path);
        }

        public static FileStream GetFileStream(string path, FileMode mode)
        {
            return new FileStream(GetFullPath(path), mode);
        }

        public static FileStream GetFileStream(string path, FileMode mode, FileAccess access)
        {
            return new FileStream(GetFullPath(path), mode, access);
        }

        public static FileStream OpenReadFileInfo(FileInfo file)
        {
            return new FileStream(GetFullPath(file.FullName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static StreamWriter GetStreamWriter(string path)
        {
            return new StreamWriter(GetFullPath(path));
        }

        public static StreamWriter GetStreamWriter(string path, bool append)
        {
            return new StreamWriter(GetFullPath(path), append);
        }

        public static StreamWriter GetStreamWriter(string path, bool append, Encoding encoding)
        {
            return new StreamWriter(GetFullPath(path), append, encoding);
        }

        public static StreamReader GetStreamReader(string path)
        {
            return new StreamReader(GetFullPath(path));
        }

        public static StreamReader GetStreamReader(string path, bool detectEncodingFromByteOrderMarks)
        {
            return new StreamReader(GetFullPath(path), detectEncodingFromByteOrderMarks);
        }

        public static StreamReader GetStreamReader(string path, Encoding encoding)
        {
            return new StreamReader(GetFullPath(path), encoding);
        }

        public static XmlTextReader GetXmlTextReader(string path)
        {
            return new XmlTextReader(GetFullPath(path));
        }

        public static void LoadXmlDocument(XmlDocument document, string path)
        {
            document.Load(GetFullPath(path));
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(GetFullPath(path));
        }

        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(GetFullPath(path));
        }

        public static void WriteAllText(string path, string contents)
        {
            File.WriteAllText(GetFullPath(path), contents);
        }

        public static void CopyFile(string sourceFileName, string destFileName)
        {
            File.Copy(GetFullPath(sourceFileName), GetFullPath(destFileName));
        }

        public static void MoveFile(string sourceFileName, string destFileName)
        {
            File.Move(GetFullPath(sourceFileName), GetFullPath(destFileName));
        }

        public static void DeleteFile(string path)
        {
            File.Delete(GetFullPath(path));
        }

        public static void SetFileAttributes(string path, FileAttributes attributes)
        {
            File.SetAttributes(GetFullPath(path), attributes);
        }

        public static void SetFileAccessControl(string path, FileSecurity security)
        {
            File.SetAccessControl(GetFullPath(path), security);
        }

        public static DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(GetFullPath(path));
        }

        public static void DeleteDirectory(string path)
        {
            Directory.Delete(GetFullPath(path));
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            Directory.Delete(GetFullPath(path), recursive);
        }
    }
}
