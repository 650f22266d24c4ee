using System;
using System.IO;
using log4net.Config;

namespace CalnoRix.ZalriVio.Logging
{
    /// <summary>
    /// Sets up log4net for one program from a configuration file in its log folder. When the file
    /// is missing, a default one (a rolling file of the program's name in that folder) is written
    /// first, so the file can later be edited to change log levels while the program runs.
    /// </summary>
    public static class Log4NetConfigurationManager
    {
        private static string s_FolderPath;
        private static string s_FilePath;

        /// <summary>
        /// Configures log4net for the component, with its logs in logFolder; configFilePath, when
        /// given, is the configuration file to use instead of the default one in logFolder.
        /// </summary>
        public static void ConfigureLog4Net(ZalriVioComponentType component, string logFolder, string configFilePath)
        {
            Directory.CreateDirectory(logFolder);
            string filePath = configFilePath ?? Path.Combine(logFolder, component + ".log4net.config");
            if (!File.Exists(filePath))
                File.WriteAllText(filePath, DefaultConfiguration(Path.Combine(logFolder, component + ".log")));

            s_FolderPath = logFolder;
            s_FilePath = filePath;
            XmlConfigurator.ConfigureAndWatch(new FileInfo(filePath));
        }

        /// <summary>
        /// The configuration file that ConfigureLog4Net used.
        /// </summary>
        public static string GetFullLog4NetFilePath()
        {
            if (s_FilePath == null)
                throw new InvalidOperationException("log4net has not been configured.");
            return s_FilePath;
        }

        /// <summary>
        /// The folder of the logs that ConfigureLog4Net set.
        /// </summary>
        public static string GetLog4NetFolderPath()
        {
            if (s_FolderPath == null)
                throw new InvalidOperationException("log4net has not been configured.");
            return s_FolderPath;
        }

        private static string DefaultConfiguration(string logFile)
        {
            return
@"<?xml version=""1.0"" encoding=""utf-8""?>
<log4net>
  <appender name=""RollingFile"" type=""log4net.Appender.RollingFileAppender"">
    <file value=""" + System.Security.SecurityElement.Escape(logFile) + @""" />
    <appendToFile value=""true"" />
    <rollingStyle value=""Size"" />
    <maxSizeRollBackups value=""10"" />
    <maximumFileSize value=""10MB"" />
    <staticLogFileName value=""true"" />
    <layout type=""log4net.Layout.PatternLayout"">
      <conversionPattern value=""%date [%thread] %-5level %logger - %message%newline"" />
    </layout>
  </appender>
  <root>
    <level value=""INFO"" />
    <appender-ref ref=""RollingFile"" />
  </root>
</log4net>
";
        }
    }
}
