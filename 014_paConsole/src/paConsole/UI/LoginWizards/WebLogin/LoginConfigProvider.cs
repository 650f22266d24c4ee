/*
 * Reads web-login settings from a fixed key under HKEY_LOCAL_MACHINE: the login method, the number
 * of port searches allowed, and the WebSocket port. Each method opens the key on its own, reads
 * one named value and parses its text as an integer. It falls back to a hard-coded default when
 * the key or value is absent, the text does not parse, or any exception is thrown. The methods
 * keep no state between calls, so they can be called in any order and each reads the registry at
 * call time.
 */
using System;
using Microsoft.Win32;

namespace paConsole.UI.LoginWizards.WebLogin
{
    public class LoginConfigProvider : ILoginConfigProvider
    {
        /// <summary>
        /// Opened read-only under HKEY_LOCAL_MACHINE, and the three value names below are looked up
        /// inside it.
        /// </summary>
        private const string LoginConfigRegistryKey = @"SOFTWARE\CalnoRix\ZalriVio\Console\WebLogin";
        private const string LoginMethodRegistryValue = "LoginMethod";
        private const string MaxPortSearchesAllowedRegValue = "MaxPortSearchesAllowed";
        private const string WebSocketPortRegValue = "AlternativeWebSocketPort";
        private int MaxPortSearchesAllowed = 30;


        public LoginConfigProvider()
        {

        }
        protected static log4net.ILog logger = log4net.LogManager.GetLogger("paConsole.UI.LoginWizards.LoginConfigProvider");
        /// <summary>
        /// Returns the login method with a flag that is true only when the method is BrowserOnly.
        /// Every other outcome gives (false, BrowserWithWebSocket): a missing key, a missing value,
        /// non-numeric text, an integer that matches no handled member, or an exception. A machine
        /// with no configuration therefore uses the WebSocket flow.
        /// </summary>
        public (bool disableWebSocketFlow, LoginMethodEnum loginMethod ) IsWebSocketFlowDisabled()
        {
            try
            {
                using (var loginConfigRegKey = Registry.LocalMachine.OpenSubKey(LoginConfigRegistryKey))
                {
                    if (loginConfigRegKey == null)
                    {
                        return (false, LoginMethodEnum.BrowserWithWebSocket); // if key doesn't exist, just default to web sockets. Keep forward compatibility
                    }

                    var loginMethodObj = loginConfigRegKey.GetValue(LoginMethodRegistryValue);

                    if (loginMethodObj == null)
                    {
                        return (false, LoginMethodEnum.BrowserWithWebSocket); // if value doesn't exist, just default to web sockets. Keep forward compatibility
                    }


                    // GetValue returns an object, so the value is judged by its text, and a DWORD
                    // and a string holding the same digits both parse. Text such as "abc" skips
                    // this block and reaches the warning below.
                    if (int.TryParse(loginMethodObj.ToString(), out int methodValue))
                    {
                        logger.Debug($"ZalriVio Web Login: Read {LoginMethodRegistryValue} from registry: {methodValue}");
                        // The cast accepts any integer, so an undefined number falls to the
                        // default branch rather than failing.
                        var loginMethod = (LoginMethodEnum)methodValue;
                        switch (loginMethod)
                        {
                            case LoginMethodEnum.BrowserOnly:
                                return (true, LoginMethodEnum.BrowserOnly);
                            case LoginMethodEnum.BrowserWithWebSocket:
                                return (false, LoginMethodEnum.BrowserWithWebSocket);
                            default:
                                return (false, LoginMethodEnum.BrowserWithWebSocket);
                        }
                    }

                    logger.Warn($"ZalriVio Web Login: Invalid registry value for {LoginMethodRegistryValue}: {loginMethodObj}");
                    return (false, LoginMethodEnum.BrowserWithWebSocket); // default to web sockets

                }
            }
            catch (Exception ex)
            {
                logger.Error($"ZalriVio Web Login: Failed to read DisableWebSocketFlow from registry: {ex.Message}", ex);
                return (false, LoginMethodEnum.BrowserWithWebSocket); // default to web sockets
            }
        }

        /// <summary>
        /// Returns the configured number of port searches, or 30 when nothing usable is stored.
        /// Unlike the port below, any integer that parses is returned unchanged, so a stored 0 or
        /// negative number reaches the caller as is.
        /// </summary>
        public int GetSetMaxPortSearchesAllowed()
        {
            const int defaultMaxSearches = 30;
            try
            {
                using (var loginConfigRegKey = Registry.LocalMachine.OpenSubKey(LoginConfigRegistryKey))
                {
                    if (loginConfigRegKey == null)
                    {
                        return defaultMaxSearches;
                    }

                    var portValue = loginConfigRegKey.GetValue(MaxPortSearchesAllowedRegValue);
                    if (portValue == null)
                    {
                        return defaultMaxSearches;
                    }

                    if (int.TryParse(portValue.ToString(), out int maxPortSearches))
                    {
                         logger.Debug($"ZalriVio Web Login: Read {MaxPortSearchesAllowedRegValue} from registry: {maxPortSearches}");
                        return maxPortSearches;
                    }

                    logger.Warn($"ZalriVio Web Login: Invalid registry value for {MaxPortSearchesAllowedRegValue}: {portValue}");
                    return defaultMaxSearches;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"ZalriVio Web Login: Failed to read CONST_MaxPortSearchesAllowed from registry: {ex.Message}", ex);
                return defaultMaxSearches;
            }
        }
        /// <summary>
        /// Returns the stored alternative WebSocket port when it parses and lies in 1024–65535
        /// inclusive, otherwise 45357. For example, a stored 8080 is returned, while 80 or 70000
        /// logs a warning and gives 45357.
        /// </summary>
        public int GetSetDefaultPort()
        {
            const int defaultWebSocketPort = 45357;
            try
            {
                using (var loginConfigRegKey = Registry.LocalMachine.OpenSubKey(LoginConfigRegistryKey))
                {
                    if (loginConfigRegKey == null)
                    {
                        return defaultWebSocketPort;
                    }

                    var portValue = loginConfigRegKey.GetValue(WebSocketPortRegValue);
                    if (portValue == null)
                    {
                        return defaultWebSocketPort;
                    }

                    if (int.TryParse(portValue.ToString(), out int altPort))
                    {
                        if (altPort < 1024 || altPort > 65535)
                        {
                            logger.Warn($"ZalriVio Web Login: Invalid registry value for {WebSocketPortRegValue}: {portValue}");
                            return defaultWebSocketPort;
                        }
                        logger.Debug($"ZalriVio Web Login: Read {WebSocketPortRegValue} from registry: {altPort}");
                        return altPort;
                    }

                    logger.Warn($"ZalriVio Web Login: Invalid registry value for {WebSocketPortRegValue}: {portValue}");
                    return defaultWebSocketPort;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"ZalriVio Web Login: Failed to read CONST_AlternativeWebSocketPort from registry: {ex.Message}", ex);
                return defaultWebSocketPort;
            }
        }
    }
}
