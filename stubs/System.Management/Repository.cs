// Stands in for the WMI service of the machine: the namespaces, classes and instances of a
// repository JSON that the WMI_REPOSITORY environment variable names, WQL SELECT queries over them,
// and the Hyper-V methods the collector calls (a VM's RequestStateChange, its shutdown
// component's InitiateShutdown, the management service's GetSummaryInformation), carried out on
// the instances. Without the variable the machine has no namespace at all.
//
// {"namespaces": {"root\\virtualization\\v2": {"denied": false, "classes": {"Msvm_ComputerSystem":
//   {"types": {"EnabledState": "uint16"}, "instances": [{"Name": "...", "EnabledState": 2}]}}}}}
// A property's CIM type (uint16, uint32, uint64, sint32, sint64, boolean, real64, string, datetime,
// each also as an array with []) comes from "types"; an untyped value keeps its JSON type (arrays
// become string[]). A namespace that is "denied" refuses every connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace System.Management
{
    internal class Repository
    {
        private static readonly Dictionary<string, Repository> Loaded = new Dictionary<string, Repository>();

        private readonly Dictionary<string, Namespace> namespaces = new Dictionary<string, Namespace>(StringComparer.OrdinalIgnoreCase);

        private class Namespace
        {
            public bool Denied;
            public readonly Dictionary<string, WmiClass> Classes = new Dictionary<string, WmiClass>(StringComparer.OrdinalIgnoreCase);
        }

        private class WmiClass
        {
            public string Name;
            public readonly List<string> Properties = new List<string>();
            public readonly List<Dictionary<string, object>> Instances = new List<Dictionary<string, object>>();
        }

        /// <summary>The repository the variable names, read once per file for the process, so that the methods' changes last.</summary>
        public static Repository Current
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? "";
                lock (Loaded)
                {
                    if (!Loaded.TryGetValue(path, out var repository))
                        Loaded[path] = repository = path.Length == 0 ? new Repository() : Load(File.ReadAllText(path));
                    return repository;
                }
            }
        }

        private static Repository Load(string json)
        {
            var repository = new Repository();
            var root = (Dictionary<string, object>)new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json);
            foreach (var ns in (Dictionary<string, object>)root["namespaces"])
            {
                var body = (Dictionary<string, object>)ns.Value;
                var target = new Namespace { Denied = body.TryGetValue("denied", out var denied) && true.Equals(denied) };
                if (body.TryGetValue("classes", out var classes))
                    foreach (var c in (Dictionary<string, object>)classes)
                    {
                        var spec = (Dictionary<string, object>)c.Value;
                        var types = spec.TryGetValue("types", out var t) ? (Dictionary<string, object>)t : new Dictionary<string, object>();
                        var wmiClass = new WmiClass { Name = c.Key };
                        wmiClass.Properties.AddRange(types.Keys);
                        foreach (Dictionary<string, object> instance in spec.TryGetValue("instances", out var list) ? (object[])list : new object[0])
                        {
                            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            foreach (var p in instance)
                            {
                                values[p.Key] = Convert(p.Value, types.TryGetValue(p.Key, out var type) ? (string)type : null);
                                if (!wmiClass.Properties.Contains(p.Key, StringComparer.OrdinalIgnoreCase))
                                    wmiClass.Properties.Add(p.Key);
                            }
                            wmiClass.Instances.Add(values);
                        }
                        target.Classes[c.Key] = wmiClass;
                    }
                repository.namespaces[ns.Key] = target;
            }
            return repository;
        }

        private static object Convert(object value, string cimType)
        {
            if (value == null)
                return null;
            if (value is object[] array)
            {
                var elementType = cimType?.EndsWith("[]") == true ? cimType.Substring(0, cimType.Length - 2) : "string";
                var items = array.Select(v => Convert(v, elementType)).ToArray();
                var result = Array.CreateInstance(items.FirstOrDefault()?.GetType() ?? typeof(string), items.Length);
                Array.Copy(items, result, items.Length);
                return result;
            }
            var inv = CultureInfo.InvariantCulture;
            switch (cimType)
            {
                case "uint8": return System.Convert.ToByte(value, inv);
                case "uint16": return System.Convert.ToUInt16(value, inv);
                case "uint32": return System.Convert.ToUInt32(value, inv);
                case "uint64": return System.Convert.ToUInt64(value, inv);
                case "sint16": return System.Convert.ToInt16(value, inv);
                case "sint32": return System.Convert.ToInt32(value, inv);
                case "sint64": return System.Convert.ToInt64(value, inv);
                case "real64": return System.Convert.ToDouble(value, inv);
                case "boolean": return System.Convert.ToBoolean(value, inv);
                case "string": case "datetime": return System.Convert.ToString(value, inv);
                default: return value is decimal d ? (object)(double)d : value;
            }
        }

        public void Connect(string wmiNamespace)
        {
            GetNamespace(wmiNamespace);
        }

        private Namespace GetNamespace(string wmiNamespace)
        {
            if (!namespaces.TryGetValue(wmiNamespace, out var ns))
                throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace");
            if (ns.Denied)
                throw new ManagementException(ManagementStatus.AccessDenied, "Access denied");
            return ns;
        }

        /// <summary>The instances of the class that pass the filter, with the properties named (all for null).</summary>
        public List<ManagementObject> Query(string wmiNamespace, string className, IList<string> properties, Func<Dictionary<string, object>, bool> filter)
        {
            lock (this)
            {
                if (!GetNamespace(wmiNamespace).Classes.TryGetValue(className, out var wmiClass))
                    throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class");
                var names = properties ?? wmiClass.Properties;
                foreach (var name in names)
                    if (!wmiClass.Properties.Contains(name, StringComparer.OrdinalIgnoreCase))
                        throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                return wmiClass.Instances.Where(filter).Select(i => new ManagementObject(wmiNamespace, wmiClass.Name, i,
                    names.Select(n => new KeyValuePair<string, object>(n, i.TryGetValue(n, out var v) ? v : null)))).ToList();
            }
        }

        private static readonly Regex SelectStatement = new Regex(@"^\s*select\s+(?<props>.+?)\s+from\s+(?<class>\w+)(\s+where\s+(?<where>.+?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>Runs a WQL SELECT: property list or *, one class, and a WHERE of equalities joined by AND, OR and parentheses.</summary>
        public List<ManagementObject> Select(string wmiNamespace, string wql)
        {
            GetNamespace(wmiNamespace);
            var match = SelectStatement.Match(wql ?? "");
            if (!match.Success)
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
            var props = match.Groups["props"].Value.Trim();
            var properties = props == "*" ? null : props.Split(',').Select(p => p.Trim()).ToList();
            Func<Dictionary<string, object>, bool> filter = i => true;
            if (match.Groups["where"].Success)
            {
                var parser = new WhereParser(match.Groups["where"].Value);
                filter = parser.ParseOr();
                if (!parser.AtEnd)
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
            }
            return Query(wmiNamespace, match.Groups["class"].Value, properties, filter);
        }

        private class WhereParser
        {
            private static readonly Regex Token = new Regex(@"\s*(?:(?<s>'(?:\\.|[^'\\])*'|""(?:\\.|[^""\\])*"")|(?<n>-?\d+(?:\.\d+)?)|(?<o>=|\(|\))|(?<w>[A-Za-z_][A-Za-z0-9_]*))");
            private readonly List<Match> tokens = new List<Match>();
            private int position;

            public WhereParser(string text)
            {
                var at = 0;
                while (at < text.Length && text.Substring(at).Trim().Length > 0)
                {
                    var m = Token.Match(text, at);
                    if (!m.Success || m.Index != at)
                        throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                    tokens.Add(m);
                    at += m.Length;
                }
            }

            public bool AtEnd => position == tokens.Count;

            private string Peek => AtEnd ? null : tokens[position].Value.Trim();

            private bool Accept(string word)
            {
                if (!string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase))
                    return false;
                position++;
                return true;
            }

            private Match Next()
            {
                if (AtEnd)
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                return tokens[position++];
            }

            public Func<Dictionary<string, object>, bool> ParseOr()
            {
                var left = ParseAnd();
                while (Accept("or"))
                {
                    var l = left; var r = ParseAnd();
                    left = i => l(i) || r(i);
                }
                return left;
            }

            private Func<Dictionary<string, object>, bool> ParseAnd()
            {
                var left = ParseTerm();
                while (Accept("and"))
                {
                    var l = left; var r = ParseTerm();
                    left = i => l(i) && r(i);
                }
                return left;
            }

            private Func<Dictionary<string, object>, bool> ParseTerm()
            {
                if (Accept("("))
                {
                    var inner = ParseOr();
                    if (!Accept(")"))
                        throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                    return inner;
                }
                var property = Next();
                var op = Next();
                var literal = Next();
                if (!property.Groups["w"].Success || op.Value.Trim() != "=")
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                object value;
                if (literal.Groups["s"].Success)
                {
                    var s = literal.Groups["s"].Value;
                    value = Regex.Replace(s.Substring(1, s.Length - 2), @"\\(.)", "$1");
                }
                else if (literal.Groups["n"].Success)
                    value = decimal.Parse(literal.Groups["n"].Value, CultureInfo.InvariantCulture);
                else if (bool.TryParse(literal.Value.Trim(), out var b))
                    value = b;
                else
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
                var name = property.Value.Trim();
                return i => Equal(i.TryGetValue(name, out var v) ? v : null, value);
            }

            private static bool Equal(object property, object literal)
            {
                if (property is bool b)
                    return bool.TryParse(literal.ToString(), out var l) && b == l;
                if (property is IConvertible && !(property is string) && decimal.TryParse(System.Convert.ToString(literal, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var n))
                    return System.Convert.ToDecimal(property, CultureInfo.InvariantCulture) == n;
                return property is string s && string.Equals(s, System.Convert.ToString(literal, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }
        }

        private const uint InvalidStateForThisOperation = 32775;

        /// <summary>
        /// Carries out a method on the instance it is called on and gives its out parameters. A
        /// state change to the state the system is in is refused, as Hyper-V refuses it.
        /// </summary>
        public ManagementBaseObject Invoke(ManagementObject target, string method, IDictionary<string, object> args)
        {
            lock (this)
            {
                var result = new Dictionary<string, object>();
                uint returnValue = 0;
                var instance = target.Instance;
                if (instance != null && target.ClassName == "Msvm_ComputerSystem" && method == "RequestStateChange")
                {
                    var requested = System.Convert.ToUInt16(args["RequestedState"]);
                    var current = System.Convert.ToUInt16(instance.TryGetValue("EnabledState", out var s) ? s ?? 0 : 0);
                    // 2 Enabled, 3 Disabled, 11 Reset (of a running system, which stays enabled).
                    if (requested == 11 ? current != 2 : requested == current)
                        returnValue = InvalidStateForThisOperation;
                    else
                        instance["EnabledState"] = requested == 11 ? (ushort)2 : requested;
                }
                else if (instance != null && target.ClassName == "Msvm_ShutdownComponent" && method == "InitiateShutdown")
                {
                    var system = Query(target.Namespace, "Msvm_ComputerSystem", null, i => string.Equals(i.TryGetValue("Name", out var n) ? n as string : null, instance.TryGetValue("SystemName", out var sn) ? sn as string : null, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (system == null || !2.Equals(System.Convert.ToInt32(system["EnabledState"] ?? 0)))
                        returnValue = InvalidStateForThisOperation;
                    else
                        system.Instance["EnabledState"] = (ushort)3;
                }
                else if (instance != null && target.ClassName == "Msvm_VirtualSystemManagementService" && method == "GetSummaryInformation")
                {
                    result["SummaryInformation"] = Query(target.Namespace, "Msvm_SummaryInformation", null, i => true)
                        .Select(o => new ManagementBaseObject("Msvm_SummaryInformation", o.Properties.Items.Select(p => new KeyValuePair<string, object>(p.Name, p.Value))))
                        .ToArray();
                }
                else
                    throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method");
                result["ReturnValue"] = returnValue;
                return new ManagementBaseObject("__PARAMETERS", result);
            }
        }
    }
}
