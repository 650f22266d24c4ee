/*
 * Exposes one lazily created, process-wide player. At construction it reads the current user's
 * sound event labels from the registry into a map from display name to event key name. It then
 * plays a named event through the winmm PlaySound call and falls back to the system beep for names
 * not in the map. A load failure is logged and leaves the map partly or wholly empty, with
 * SoundsEnable false.
 */
using log4net;
using Microsoft.Win32;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CalnoRix.Core.CalnoRix.Windows
{
    public class sxSoundsPlayer
    {
        #region Singelton

        private static readonly ILog log = LogManager.GetLogger (
                                                   MethodBase.GetCurrentMethod ()
                                                             .DeclaringType );
        private static Object _lockObject                         = new();
        private static sxSoundsPlayer _player = null;

        public static sxSoundsPlayer Player
        {
            get
            {
                // Creation happens inside the lock, so concurrent first callers share one instance
                // and the registry is read only once.
                lock ( _lockObject )
                {
                    if ( _player == null )
                    {
                        _player = new();
                    }

                    return _player;
                }
            }
        }

        private sxSoundsPlayer()
        {
            SoundsNames = new Dictionary<string, string> ();
            // SoundsNames has to exist before LoadSounds, because LoadSounds fills it.
            LoadSounds ();
        }

        #endregion

        #region Flags API

        [Flags]
        public enum PlaySoundFlags : Int32
        {
            SND_SYNC      = 0x0000,     /* play synchronously (default) */
            SND_ASYNC     = 0x0001,     /* play asynchronously */
            SND_NODEFAULT = 0x0002,     /* silence (!default) if sound not found */
            SND_LOOP      = 0x0008,     /* loop the sound until next sndPlaySound */
            SND_NOSTOP    = 0x0010,     /* don't stop any currently playing sound */
            SND_NOWAIT    = 0x00002000, /* don't wait if the driver is busy */
            SND_FILENAME  = 0x00020000, /* name is a file name */
            SND_RESOURCE  = 0x00040004  /* name is a resource name or atom */
        }

        [ DllImport ( "winmm.DLL", 
                      EntryPoint = "PlaySound", 
                      SetLastError = true,
                      CharSet = CharSet.Unicode,
                      ThrowOnUnmappableChar = true )]
        private static extern Boolean PlaySound ( String szSound, 
                                                  IntPtr hMod, 
                                                  PlaySoundFlags flags );

        #endregion

        #region Local properties

        public Dictionary<String, String> SoundsNames       { get; private set; }
        /// <summary>
        /// Set to true only when LoadSounds gets through every subkey without throwing; PlaySound
        /// does not check it.
        /// </summary>
        public Boolean   SoundsEnable     { get; private set; }

        #endregion

        #region Public methods

        public void PlaySound ( String soundName )
        {
            // The lookup is by display name, the key that LoadSounds writes. It is case-sensitive,
            // because the dictionary uses the default comparer.
            if ( !SoundsNames.TryGetValue (soundName, out var soundPath) )
            {
                SystemSounds.Beep.Play ();
            }
            else
            {
                // The mapped event key name is passed with only SND_ASYNC, so the call returns at
                // once; its Boolean result is ignored.
                PlaySound (soundPath, IntPtr.Zero, PlaySoundFlags.SND_ASYNC);
            }
        }

        #endregion

        #region Private methods

        private void LoadSounds ()
        {
            try
            {
                String key = @"AppEvents\EventLabels";
                using ( var schemeKey = Registry.CurrentUser.OpenSubKey ( key ) )
                {
                    foreach ( var subKeyname in schemeKey.GetSubKeyNames () )
                    {
                        using ( var subKey = schemeKey.OpenSubKey ( subKeyname ) )
                        {
                            var name = schemeKey.OpenSubKey ( subKeyname )
                                                .Name;
                            // RegistryKey.Name holds the full path, so this keeps the part after
                            // the last backslash: ...\EventLabels\SystemExit gives SystemExit.
                            var shortName = name.Substring ( name.LastIndexOf ("\\") + 1 );
                            // GetValue("") reads the key's default value. If that value is absent,
                            // GetValue returns null and Convert.ToString turns it into an empty
                            // string, which is handled next.
                            var val = Convert.ToString ( subKey.GetValue ( "" ) );
                            if ( String.IsNullOrEmpty ( val ) )
                            {
                                val = shortName;
                            }

                            // For example, a default value of "Exit Windows" stores
                            // SoundsNames["Exit Windows"] = "SystemExit", and with no default
                            // value the entry is SystemExit to SystemExit. The indexer overwrites,
                            // so a repeated display name keeps the subkey read last.
                            SoundsNames[val] = shortName;
                        }
                    }

                    SoundsEnable = true;
                }
            }
            catch (Exception e)
            {
                // Logging is the only handling. The singleton is still created, and PlaySound
                // beeps for any name that did not load.
                log.ErrorFormat ( "Calnorix sounds failed to load.{0}", 
                                  sxEventLog.GetExceptionDescription ( e, 
                                                                       true ) );
            }
        }

        #endregion
    }
}
