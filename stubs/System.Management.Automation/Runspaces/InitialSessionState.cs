// Stands in for InitialSessionState of System.Management.Automation.Runspaces: the commands a
// session starts with, here those of the binary modules imported into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace System.Management.Automation.Runspaces
{
    public class InitialSessionState
    {
        internal readonly Dictionary<string, Type> Cmdlets = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The variables the session starts with; a script of the script host does not see them.
        /// </summary>
        public InitialSessionStateEntryCollection<SessionStateVariableEntry> Variables { get; } = new InitialSessionStateEntryCollection<SessionStateVariableEntry>();

        public static InitialSessionState Create() => new InitialSessionState();

        /// <summary>
        /// A session with the engine's own commands, here Get-PSSnapin.
        /// </summary>
        public static InitialSessionState CreateDefault()
        {
            var sessionState = new InitialSessionState();
            sessionState.Cmdlets["Get-PSSnapin"] = typeof(GetPSSnapinCommand);
            return sessionState;
        }

        /// <summary>
        /// Loads each binary module by its path, runs its module initializers, and adds each of
        /// its cmdlets under the Verb-Noun name of its [Cmdlet] attribute. A module given by name
        /// only is one of scripts, whose commands are the script host's.
        /// </summary>
        public void ImportPSModule(string[] name)
        {
            foreach (var path in name)
            {
                if (!path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && path.IndexOfAny(new[] { '/', '\\' }) < 0)
                {
                    continue;
                }
                var module = Assembly.LoadFrom(path);
                foreach (var type in LoadableTypes(module))
                {
                    try
                    {
                        var cmdlet = type.GetCustomAttribute<CmdletAttribute>(false);
                        if (cmdlet != null && !type.IsAbstract && typeof(Cmdlet).IsAssignableFrom(type))
                        {
                            Cmdlets[cmdlet.VerbName + "-" + cmdlet.NounName] = type;
                        }
                        else if (type.GetInterfaces().Contains(typeof(IModuleAssemblyInitializer)) && !type.IsAbstract)
                        {
                            ((IModuleAssemblyInitializer)Activator.CreateInstance(type)).OnImport();
                        }
                    }
                    catch (TypeLoadException)
                    {
                        // A class that needs engine parts this host lacks is no cmdlet of its.
                    }
                }
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly module)
        {
            try
            {
                return module.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    public sealed class InitialSessionStateEntryCollection<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public void Add(T item) => _items.Add(item);

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class SessionStateVariableEntry
    {
        public SessionStateVariableEntry(string name, object value, string description)
        {
            Name = name;
            Value = value;
            Description = description;
        }

        public string Name { get; }

        public object Value { get; }

        public string Description { get; }
    }

    /// <summary>
    /// Get-PSSnapin -Registered: the snap-ins registered on this machine, under
    /// HKLM\SOFTWARE\Microsoft\PowerShell\1\PowerShellSnapIns, by name. The session's own
    /// snap-ins, listed without -Registered, are none here.
    /// </summary>
    [Cmdlet("Get", "PSSnapin")]
    internal sealed class GetPSSnapinCommand : Cmdlet
    {
        [Parameter]
        public SwitchParameter Registered { get; set; }

        protected override void ProcessRecord()
        {
            if (!Registered)
            {
                return;
            }
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\PowerShell\1\PowerShellSnapIns"))
            {
                foreach (var name in key?.GetSubKeyNames() ?? new string[0])
                {
                    var snapIn = new PSObject();
                    snapIn.Properties.Add(new PSNoteProperty("Name", name));
                    WriteObject(snapIn);
                }
            }
        }
    }
}
