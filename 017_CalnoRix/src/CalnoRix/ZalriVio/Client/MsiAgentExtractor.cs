/*
 * Writes the agent installer bytes to a file, either at a path the caller gives or at one the user
 * picks in a save dialog, which then passes that path to the same writer.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client
{
    public class MsiAgentExtractor
    {
        /// <summary>
        /// Extracts embeeded MSI Agent under the given path.
        /// </summary>
        public static void ExtractAgentMsi(string aPath)
        {
            try
            {

                // OpenOrCreate keeps an existing file's contents, so the length is set after
                // writing to cut off any leftover tail from a longer old file.
                using (FileStream tFile = libSecureStream.SecureStream.GetFileStream(aPath, FileMode.OpenOrCreate))
                {
                    BinaryWriter tFileWriter = null;
                    try
                    {
                        tFileWriter = new BinaryWriter(tFile);
                        byte[] tFileBytes = null;
                        tFileWriter.Write(tFileBytes);
                        tFile.SetLength(tFileBytes.Length);
                    }
                    finally
                    {
                        // Closing the writer also closes the stream; the using block then disposes
                        // it again, which FileStream allows.
                        if (tFileWriter != null) tFileWriter.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                // Every failure, including opening the file, comes out as one Exception with the
                // original as InnerException.
                throw new Exception("An error occurred while extracting the msi agent.", exp);
            }
        }

        /// <summary>
        /// Extracts embedded MSI Agent under the name and location the user chooses.
        /// </summary>
        public static void SaveAsAgentMsi()
        {
            using (SaveFileDialog tDialog = new SaveFileDialog())
            {
                //Setting Save dialog form's properties.
                tDialog.Filter = "Files(*.MSI)|*.MSI";
                tDialog.AddExtension = true;
                tDialog.DefaultExt = ".MSI";
                tDialog.FileName = "GarvoRa.msi";
                // Nothing is written if the user cancels the dialog.
                if (tDialog.ShowDialog() == DialogResult.OK)
                {
                    //Extracting the file.
                    if (tDialog.CheckPathExists)
                    {
                        MsiAgentExtractor.ExtractAgentMsi(tDialog.FileName);
                    }
                }
            }
        }
    }
}
