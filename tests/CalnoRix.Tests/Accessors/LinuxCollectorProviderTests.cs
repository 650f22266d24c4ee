using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LinuxAccessor;
using LinuxAccessor.Records;
using SshHost;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The Linux collector against the SSH stand-in: the host answers each command whose text
    // holds one of the keys below, and fails any other as a shell would.
    [Collection("SSH hosts")]
    public class LinuxCollectorProviderTests
    {
        private static readonly Dictionary<string, string> Outputs = new Dictionary<string, string>
        {
            ["nproc --all"] = "4\n",
            ["ps aux | wc -l"] = "3\n",
            ["rpm -E"] = "7\n",
            ["/proc/uptime"] = "2,3,4\n",
            ["cat /etc/system-release"] = "CentOS Linux release 7.9.2009 (Core)\n",
            ["uname -m"] = "x86_64\n",
            ["/proc/meminfo"] = "MemTotal:        8000 kB\nMemFree:         2000 kB\n",
            ["/bin/ps axo"] = "  PID USER PPID NI %CPU RSS NLWP COMMAND STARTED\n" +
                "    1 root 0 0 2.0 4096 1 systemd Sun Dec 13 08:00:00 2026\n" +
                "  812 www 1 0 200.0 10240 4 nginx Sun Dec 13 08:01:00 2026\n" +
                "  999 www 1 0 0.0 512 1 sleep Sun Dec 13 08:02:00 2026\n",
            ["pidstat"] = "Average:      UID       PID   kB_rd/s   kB_wr/s kB_ccwr/s  Command\n" +
                "Average:        0         1      0.00      1.00      0.00  systemd\n" +
                "Average:     1000       812      2.00      3.00      0.00  nginx\n",
            ["/proc/*/exe"] = "/proc/1/exe /usr/lib/systemd/systemd\n/proc/812/exe /usr/sbin/nginx\n",
            ["df -P -k"] = "/dev/sda1 1000 630 37% /\n",
        };

        private static SshServer Host(Dictionary<string, string> outputs = null, List<string> asked = null) =>
            new SshServer("root", "secret", command => { asked?.Add(command); return (outputs ?? Outputs).Where(o => command.Contains(o.Key)).Select(o => new SshReply(0, o.Value))
                .DefaultIfEmpty(new SshReply(127, "", command + ": command not found\n")).First(); }).Start();

        [Fact]
        public void RefreshBuildsTheMachineItsLiveProcessesAndDisks()
        {
            using (var host = Host())
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                try
                {
                    var machine = provider.GetFirstData("web01.example.com").Computer;
                    var data = provider.RefreshData();

                    Assert.Same(machine, data.Computer);
                    Assert.Equal(("web01", 4, 7, "x86_64"), (machine.Name, machine.CPULogicalProcessors, machine.OSMajorVersion, machine.SystemType));
                    Assert.Equal((8000f * 1024, 75f), (machine.Memory, machine.MemoryUtilization));
                    // pid 999 has neither a disk row nor an executable: it ended between the reads.
                    Assert.Equal(2, machine.Processes);
                    var nginx = data.Processes.Single(p => p.PID == "812");
                    Assert.Equal((50f, 10240f * 1024, 2f * 1024, 3f * 1024, "/usr/sbin/nginx"), (nginx.CPU, nginx.MemoryWorkingSet, nginx.DiskRead, nginx.DiskWrite, nginx.ExePath));
                    Assert.Equal(new DateTime(2026, 12, 13, 8, 1, 0), nginx.StartTime);
                    var disk = data.LogicalDisks.Single();
                    Assert.Equal(("sda1", 1000f * 1024, 630f * 1024, 63f, "/"), (disk.DiskName, disk.Capacity, disk.FreeSpace, disk.PrecentageFreeSpace, disk.MountPoint));
                    Assert.Equal(disk.FreeSpace, machine.FreeSpaceOnSystemDrive);
                }
                finally
                {
                    provider.Stop();
                }
            }
        }

        [Fact]
        public void WithoutPidstatOnTheHostTheProcessesAreKeptWithoutDiskData()
        {
            using (var host = Host(Outputs.Where(o => o.Key != "pidstat").ToDictionary(o => o.Key, o => o.Value)))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                provider.GetFirstData("web01.example.com");
                var data = provider.RefreshData();
                provider.Stop();

                // Without the disk rows only the executables tell which processes are alive.
                var nginx = data.Processes.Single(p => p.PID == "812");
                Assert.Equal((2, -2f, -2f), (data.Processes.Count, nginx.DiskRead, nginx.DiskWrite));
            }
        }

        [Fact]
        public void OnAHostWritingDecimalCommasTheProcessCpuIsReadAsTheDecimal()
        {
            // A host under a comma locale (French, German...) prints ps's %CPU as "200,0".
            var outputs = Outputs.Where(o => o.Key != "pidstat").ToDictionary(o => o.Key, o => o.Value.Replace("2.0 ", "2,0 ").Replace("200.0", "200,0"));
            using (var host = Host(outputs))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                provider.GetFirstData("web01.example.com");
                var data = provider.RefreshData();
                provider.Stop();

                Assert.Equal((0.5f, 50f), (data.Processes.Single(p => p.PID == "1").CPU, data.Processes.Single(p => p.PID == "812").CPU));
            }
        }

        [Fact]
        public void UnderACommaCultureADeviceWithoutAFileSystemCountsItsDotDecimalReads()
        {
            // iostat's two reports; dm-0 has no df row of its own, sda is df's sda1.
            string report = "12/15/2026 09:00:00 PM\navg-cpu: %iowait %steal %idle\n1.00 0.20 0.00 98.30\n\nDevice: r/s w/s rkB/s wkB/s\n" +
                "sda 0.50 0.50 4.00 4.00\ndm-0 1.50 0.50 8.00 4.00\n\n";
            var outputs = new Dictionary<string, string>(Outputs) { ["iostat -xktN"] = "Linux 3.10.0 (web01) 12/15/2026 _x86_64_ (4\n\n" + report + report };
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            using (var host = Host(outputs))
            {
                try
                {
                    var provider = new LinuxCollectorProvider();
                    Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                    var machine = provider.GetFirstData("web01.example.com").Computer;
                    provider.RefreshData();
                    provider.Stop();

                    Assert.Equal((1f, 0.5f), (machine.AvgDiskReadTime, machine.AvgDiskWriteTime));
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void AProcessNameWithASpaceIsReadWholeAndItsStartTimeAfterIt()
        {
            var outputs = new Dictionary<string, string>(Outputs) { ["/bin/ps axo"] = Outputs["/bin/ps axo"].Replace(" nginx ", " Web Content ") };
            using (var host = Host(outputs))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                provider.GetFirstData("web01.example.com");
                var data = provider.RefreshData();
                provider.Stop();

                var process = data.Processes.Single(p => p.PID == "812");
                Assert.Equal(("Web Content", new DateTime(2026, 12, 13, 8, 1, 0)), (process.Name, process.StartTime));
            }
        }

        [Fact]
        public void OnAVersion6HostTheAddressOfEachInterfaceIsReadWhateverItsNameLength()
        {
            var outputs = new Dictionary<string, string>(Outputs)
            {
                ["rpm -E"] = "6\n",
                // ifconfig pads each interface name to nine columns before "Link encap".
                ["/sbin/ifconfig"] = "eth0      Link encap:Ethernet  HWaddr 00:0C:29:AB:CD:EF  \n\n" +
                    "em1       Link encap:Ethernet  HWaddr 00:0C:29:AB:CD:F0  \n",
            };
            using (var host = Host(outputs))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                var machine = provider.GetFirstData("web01.example.com").Computer;
                provider.RefreshData();
                provider.Stop();

                Assert.Equal("00:0C:29:AB:CD:EF\n00:0C:29:AB:CD:F0", machine.PhysicalAddresses);
            }
        }

        [Fact]
        public void UnderATurkishCultureAnIgelHostStillHasItsInterfaceAddressRead()
        {
            // An IGEL host has no rpm, so only its release name routes it to the newer layout.
            var outputs = Outputs.Where(o => o.Key != "rpm -E").ToDictionary(o => o.Key, o => o.Value);
            outputs["cat /etc/system-release"] = "IGEL OS 11\n";
            outputs["/sbin/ifconfig"] = "eth0: flags=4163<UP,BROADCAST,RUNNING,MULTICAST>  mtu 1500\n        ether 00:0c:29:ab:cd:ef  txqueuelen 1000  (Ethernet)\n";
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            using (var host = Host(outputs))
            {
                try
                {
                    var provider = new LinuxCollectorProvider();
                    Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                    var machine = provider.GetFirstData("igel01").Computer;
                    provider.RefreshData();
                    provider.Stop();

                    Assert.Equal("00:0c:29:ab:cd:ef", machine.PhysicalAddresses);
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void AfterARestartTheFirstRefreshKeepsTheUptimeJustRead()
        {
            using (var host = Host())
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                provider.GetFirstData("web01.example.com");
                provider.RefreshData();
                provider.Stop();
                System.Threading.Thread.Sleep(1500);

                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out error), error?.Message);
                var machine = provider.GetFirstData("web01.example.com").Computer;
                var uptime = machine.UptimeInSeconds;
                provider.RefreshData();
                provider.Stop();

                // The time the collector was stopped is not the host's: the count starts over.
                Assert.Equal(uptime, machine.UptimeInSeconds);
            }
        }

        [Fact]
        public void WhenTheLocalClockMovesOnAnHourBetweenRefreshesTheNetworkRateIsOverTheTimeThatPassed()
        {
            string Ifconfig(long received) => "eth0: flags=4163<UP,BROADCAST,RUNNING,MULTICAST>  mtu 1500\n" +
                "        RX packets 10  bytes " + received + " (1.0 MB)\n        TX packets 10  bytes 5000 (5.0 KB)\n";
            var outputs = new Dictionary<string, string>(Outputs) { ["/sbin/ifconfig"] = Ifconfig(1000000) };
            using (var host = Host(outputs))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                var machine = provider.GetFirstData("web01.example.com").Computer;
                // Winter time, then summer time: the local clock skips an hour as at the spring change.
                using (var zone = new LocalZone("Etc/GMT-1"))
                {
                    var elapsed = System.Diagnostics.Stopwatch.StartNew();
                    provider.RefreshData();
                    outputs["/sbin/ifconfig"] = Ifconfig(1060000);
                    zone.Set("Etc/GMT-2");
                    provider.RefreshData();
                    elapsed.Stop();
                    provider.Stop();

                    Assert.InRange(machine.NetReceived, 60000 / elapsed.Elapsed.TotalSeconds, double.MaxValue);
                }
            }
        }

        [Fact]
        public void StartWithAWrongPasswordFails()
        {
            using (var host = Host())
            {
                var provider = new LinuxCollectorProvider();

                Assert.False(provider.Start("127.0.0.1", host.Port, "root", "wrong", false, out var error));
                Assert.NotNull(error);
            }
        }

        [Fact]
        public void EmptyAnswersGiveNoProcessesNoDisksAndNoCounterData()
        {
            using (var host = Host(Outputs.ToDictionary(o => o.Key, o => "")))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                var machine = provider.GetFirstData("web01.example.com").Computer;
                var data = provider.RefreshData();
                provider.Stop();

                // -2 is the collector's "no data" value; the process count is that of the empty list.
                Assert.Equal((-2, 0, -2f), (machine.CPULogicalProcessors, machine.Processes, machine.MemoryUtilization));
                Assert.Empty(data.Processes);
                Assert.Empty(data.LogicalDisks);
            }
        }

        [Fact]
        public void MalformedCountersAreReadAsNoData()
        {
            var outputs = new Dictionary<string, string>(Outputs)
            {
                ["nproc --all"] = "four\n",
                ["/proc/meminfo"] = "MemTotal:        8000 kB\nMemFree:         lots kB\n",
            };
            using (var host = Host(outputs))
            {
                var provider = new LinuxCollectorProvider();
                Assert.True(provider.Start("127.0.0.1", host.Port, "root", "secret", false, out var error), error?.Message);
                var machine = provider.GetFirstData("web01.example.com").Computer;
                provider.RefreshData();
                provider.Stop();

                // The total still reads; the utilization, which needs the free memory, keeps the
                // machine's "not read" value (-1).
                Assert.Equal((-2, 8000f * 1024, -1f), (machine.CPULogicalProcessors, machine.Memory, machine.MemoryUtilization));
            }
        }

        [Fact]
        public void InstallUploadsTheScriptRunsItAndRemovesIt()
        {
            var asked = new List<string>();
            using (var host = Host(new Dictionary<string, string>(Outputs) { ["which scp"] = "/usr/bin/scp\n", ["cu_deploy.sh"] = "" }, asked))
            {
                var provider = new LinuxCollectorProvider();

                Assert.True(provider.Install("127.0.0.1", host.Port, "root", "secret", false, out var message, out var failed));
                Assert.Equal(("", 0), (message, failed));
                using (var script = typeof(LinuxCollectorProvider).Assembly.GetManifestResourceStream("LinuxAccessor.cu_deploy.sh"))
                    Assert.Equal(new StreamReader(script).ReadToEnd(), Encoding.UTF8.GetString(host.Files["/tmp/cu_deploy.sh"]));
                Assert.Equal(new[] { "which scp", "chmod 755 /tmp/cu_deploy.sh", "/tmp/cu_deploy.sh -p 'secret' -c repo", "rm /tmp/cu_deploy.sh" }, asked);
            }
        }

        [Fact]
        public void InstallWithAPasswordAfterAFailedKeyTestGivesTheScriptThePassword()
        {
            var asked = new List<string>();
            using (var host = Host(new Dictionary<string, string>(Outputs) { ["which scp"] = "/usr/bin/scp\n", ["cu_deploy.sh"] = "" }, asked))
            {
                var provider = new LinuxCollectorProvider();
                Assert.False(provider.TestConnection("127.0.0.1", host.Port, "root", "not a key", true, out _));

                Assert.True(provider.Install("127.0.0.1", host.Port, "root", "secret", false, out _, out _));
                Assert.Contains("/tmp/cu_deploy.sh -p 'secret' -c repo", asked);
            }
        }

        [Fact]
        public void InstallWithoutScpOnTheHostIsRefused()
        {
            using (var host = Host())
            {
                var provider = new LinuxCollectorProvider();

                Assert.False(provider.Install("127.0.0.1", host.Port, "root", "secret", false, out var message, out _));
                Assert.Equal("Failed to copy file to 127.0.0.1: No SCP installed", message);
            }
        }

        // The script's overall run failing (exit 1) makes Install try each package on its own,
        // counting the ones that failed and naming the last with the script's error.
        [Fact]
        public void InstallWhenTheScriptFailsRetriesEachPackageAndNamesTheOneThatFailed()
        {
            var asked = new List<string>();
            using (var host = new SshServer("root", "secret", command =>
            {
                asked.Add(command);
                if (command.Contains("-c repo"))
                    return new SshReply(1, "", "");
                if (command.Contains("-r sysstat"))
                    return new SshReply(1, "", "No package sysstat available.");
                return new SshReply(0, command == "which scp" ? "/usr/bin/scp\n" : command.StartsWith("rpm -E") ? "7\n" : "");
            }).Start())
            {
                var provider = new LinuxCollectorProvider();

                Assert.True(provider.Install("127.0.0.1", host.Port, "root", "secret", false, out var message, out var failed));
                Assert.Equal(("Failed to install 'sysstat'. No package sysstat available.", 1), (message, failed));
                Assert.Equal(new[] { "bc", "sed", "gawk", "coreutils", "sysstat", "net-tools", "procps-ng", "util-linux" },
                    asked.Where(c => c.Contains(" -c package -r ")).Select(c => c.Substring(c.LastIndexOf(' ') + 1)));
            }
        }
    }
}
