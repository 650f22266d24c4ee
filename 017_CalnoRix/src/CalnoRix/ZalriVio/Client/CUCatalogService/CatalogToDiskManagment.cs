using System;
using System.IO;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    /// <summary>
    /// Keeps the last synced external catalogs on disk, so the next sync asks the services only
    /// for what changed since that catalog's version.
    /// </summary>
    public static class CatalogToDiskManagment
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CatalogToDiskManagment));
        private static readonly object s_lock = new object();

        private static string CatalogFilePath => Path.Combine(global::CalnoRix.ZalriVio.Utils.PersistentFolder, "CUExternalCatalogs.json");

        /// <summary>The catalogs last saved; null when none were saved or the file cannot be read.</summary>
        public static CUExternalCatalogs LoadCatalog()
        {
            try
            {
                lock (s_lock)
                {
                    return File.Exists(CatalogFilePath)
                        ? JsonConvert.DeserializeObject<CUExternalCatalogs>(File.ReadAllText(CatalogFilePath))
                        : null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load the external catalogs from disk.", ex);
                return null;
            }
        }

        public static void SaveCatalogToDisk(CUExternalCatalogs catalogs)
        {
            lock (s_lock)
            {
                File.WriteAllText(CatalogFilePath, JsonConvert.SerializeObject(catalogs));
            }
        }
    }
}
