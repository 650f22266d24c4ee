using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Xunit;
using ZalriVio.PowerShell.User.Cmdlets;

namespace CalnoRix.Tests.PowerShell
{
    // Runs the module's cmdlets as a user's PowerShell does: imported from the library, called by
    // their names with named parameters.
    internal static class ModuleHost
    {
        private static readonly InitialSessionState Session;

        static ModuleHost()
        {
            // The API-token store sits under the user's application data; the tests keep theirs
            // in a folder of their own.
            ConfigFolder = Path.Combine(Path.GetTempPath(), "calnorix-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigFolder);
            Session = InitialSessionState.Create();
            Session.ImportPSModule(new[] { typeof(ZalriVioPSCmdlet).Assembly.Location });
        }

        internal static string ConfigFolder { get; }

        internal static System.Management.Automation.PowerShell Command(string name, params object[] namesAndValues)
        {
            var ps = System.Management.Automation.PowerShell.Create(Session).AddCommand(name);
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                ps.AddParameter((string)namesAndValues[i], namesAndValues[i + 1]);
            }
            return ps;
        }
    }

    // Stands in for the monitor behind one of the module's service proxies: the proxy is made
    // afresh, as the module makes it, but on a local HTTP address, and the first request its
    // client sends there is kept and refused, or answered with the SOAP body given (and the
    // requests after it with the later bodies given, in turn).
    internal sealed class MonitorServiceListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly FieldInfo _instance;
        private readonly object _moduleInstance;

        internal MonitorServiceListener(Type proxyType, string reply = null, params string[] laterReplies)
        {
            _instance = proxyType.GetField("LazyInstance", BindingFlags.NonPublic | BindingFlags.Static);
            _moduleInstance = _instance.GetValue(null);
            var proxy = proxyType.GetMethod("CreateInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var address = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            var endpoint = (ServiceEndpoint)proxyType.GetProperty("Endpoint").GetValue(proxy);
            endpoint.Binding = new BasicHttpBinding();
            endpoint.Address = new EndpointAddress(address);
            var factory = Expression.Lambda(typeof(Func<>).MakeGenericType(proxyType), Expression.Constant(proxy, proxyType)).Compile();
            _instance.SetValue(null, Activator.CreateInstance(_instance.FieldType, factory));
            _listener.Prefixes.Add(address);
            _listener.Start();
            Request = _listener.GetContextAsync().ContinueWith(t => Answer(t.Result, reply));
            Request.ContinueWith(async t =>
            {
                foreach (var later in laterReplies)
                {
                    Answer(await _listener.GetContextAsync(), later);
                }
            });
        }

        private static (string, string) Answer(HttpListenerContext context, string reply)
        {
            var request = (context.Request.Headers["SOAPAction"], new StreamReader(context.Request.InputStream).ReadToEnd());
            context.Response.StatusCode = reply == null ? 500 : 200;
            if (reply != null)
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                var body = System.Text.Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{reply}</s:Body></s:Envelope>");
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
            return request;
        }

        // The SOAP action and the envelope.
        internal Task<(string Action, string Body)> Request { get; }

        public void Dispose()
        {
            _listener.Close();
            _instance.SetValue(null, _moduleInstance);
        }
    }

    // The token store is one file for the whole run, so these tests take turns.
    [CollectionDefinition("PowerShell module", DisableParallelization = true)]
    public class PowerShellModuleCollection
    {
    }
}
