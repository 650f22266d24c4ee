using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.ZalriVio.Client.Interfaces;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // The adapter's commit of model changes, store updates applied to a configuration object, and
    // its cache file read back.
    public class ConfigurationAdapterTests
    {
        [Fact]
        public void ACommitDropsTheClientTemplatesModelsChangesAndTakesTheOthers()
        {
            var adapter = new ConfigurationAdapter<Settings>();
            var templates = new Controller("client-templates");
            var computers = new Controller("computers");
            adapter.RegisterConfigurationController(templates);
            adapter.RegisterConfigurationController(computers);

            adapter.BeginCommit(computers, new[] { Changes("client-templates"), Changes("computers") });

            Assert.Empty(templates.Written);
            Assert.Equal("computers", Assert.Single(computers.Written).Version.ModelName);
        }

        [Fact]
        public void UpdatesBetweenTwoCopiesBringAThirdUpToTheNewer()
        {
            var changes = ConfigurationAdapter<Settings>.GetElementUpdates(Make(2, "a", "c"), Make(1, "a"));
            var target = Make(1, "a");

            ConfigurationAdapter<Settings>.ApplyChanges(target, changes);

            Assert.Equal(2, target.Port);
            Assert.Equal(new[] { "a", "c" }, target.Items.Keys.OrderBy(k => k));
        }

        [Fact]
        public void AnItemTheNewerCopyDropsIsRemovedFromTheThird()
        {
            var changes = ConfigurationAdapter<Settings>.GetElementUpdates(Make(1, "a"), Make(1, "a", "b"));
            var target = Make(1, "a", "b");

            ConfigurationAdapter<Settings>.ApplyChanges(target, changes);

            Assert.Equal(new[] { "a" }, target.Items.Keys);
        }

        [Fact]
        public void AnItemTheStoreReportsAsUpdatedIsAddedToACachedCopyThatLacksIt()
        {
            var cached = new ConfigurationBaseObject { RootElement = Tree(Make(1, "a")) };
            var item = Tree(Make(1, "b")).Children["Items"].Children.Values.Single();
            var updates = new ElementsUpdateCollection();
            updates.Add(new ConfigurationElementUpdate { Element = item, ElementPath = item.Path, UpdateType = UpdateRequestType.Update });

            cached.SyncUpdatesForUnbindedObject(updates);

            var read = (Settings)new ModelSerializer(1) { map = new ConfigurationMap() }.CreateInstance(typeof(Settings), cached.RootElement, new CreateElementArguments(0) { Name = "Settings" });
            Assert.Equal(new[] { "a", "b" }, read.Items.Keys.OrderBy(k => k));
        }

        [Fact]
        public void AConfigurationWrittenToTheCacheFileIsReadBackWithItsElements()
        {
            var root = new ConfigurationElement(7) { Name = "Settings", Path = "Settings", IsContainter = true };
            root.Children.Add(new ConfigurationElement(7) { Name = "Port", Path = "Settings\\Port", TypeName = "System.Int32", IsAttribute = true, DataString = "8080", ComparableValue = "8080" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ConfigurationAdapter<Settings>.V4CacheSuffix);
            try
            {
                var writer = typeof(ConfigurationBaseObject).Assembly.GetType("A.ConfigurationCacheFile", true);
                writer.GetMethod("Save").Invoke(Activator.CreateInstance(writer), new object[] { new ConfigurationBaseObject { RootElement = root, InstanceName = "monitor" }, path });
                ConfigurationCache cache = null;
                SyncType type = SyncType.Full;

                var read = new Version4CachedConfiguration().LoadConfigurationFile(ref cache, ref type, path, null);

                Assert.Equal("monitor", read.InstanceName);
                Assert.Equal("Settings", read.RootElement.Name);
                var port = Assert.Single(read.RootElement.Children.Items.Values);
                Assert.Equal(new[] { "Port", "Settings\\Port", "System.Int32", "8080", "8080" }, new[] { port.Name, port.Path, port.TypeName, port.DataString, port.ComparableValue });
                Assert.True(port.IsAttribute);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AnAttributeWhoseValueReadsWithACommaKeepsItsRestrictionsInTheCacheFile()
        {
            var root = new ConfigurationElement(7) { Name = "Settings", Path = "Settings", IsContainter = true };
            root.Children.Add(new ConfigurationElement(7) { Name = "Mode", Path = "Settings\\Mode", IsAttribute = true, Data = FileAttributes.ReadOnly | FileAttributes.Hidden, Restrictions = new[] { "unique" }, ComparableValue = "42" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ConfigurationAdapter<Settings>.V4CacheSuffix);
            try
            {
                var writer = typeof(ConfigurationBaseObject).Assembly.GetType("A.ConfigurationCacheFile", true);
                writer.GetMethod("Save").Invoke(Activator.CreateInstance(writer), new object[] { new ConfigurationBaseObject { RootElement = root }, path });
                ConfigurationCache cache = null;
                SyncType type = SyncType.Full;

                var mode = Assert.Single(new Version4CachedConfiguration().LoadConfigurationFile(ref cache, ref type, path, null).RootElement.Children.Items.Values);

                Assert.Equal(new[] { "unique" }, mode.Restrictions);
                Assert.Equal("42", mode.ComparableValue);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ACacheFileReadWhileAnotherIsWrittenLeavesThatWriteWhole()
        {
            string other = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ConfigurationAdapter<Settings>.V4CacheSuffix);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ConfigurationAdapter<Settings>.V4CacheSuffix);
            var writer = typeof(ConfigurationBaseObject).Assembly.GetType("A.ConfigurationCacheFile", true);
            Action<ConfigurationElement, string> save = (root, file) => writer.GetMethod("Save").Invoke(Activator.CreateInstance(writer), new object[] { new ConfigurationBaseObject { RootElement = root }, file });
            try
            {
                save(new ConfigurationElement(7) { Name = "Other", Path = "Other" }, other);
                var settings = new ConfigurationElement(7) { Name = "Settings", Path = "Settings", IsContainter = true };
                settings.Children.Add(new ConfigurationElement(7) { Name = "Port", Path = "Settings\\Port", IsAttribute = true, Data = new ReadsWhenWritten(other), ComparableValue = "8080" });
                save(settings, path);

                var read = Read(path).RootElement;

                Assert.Equal("Settings", read.Name);
                Assert.Equal("8080", Assert.Single(read.Children.Items.Values).ComparableValue);
            }
            finally
            {
                File.Delete(path);
                File.Delete(other);
            }
        }

        [Fact]
        public void AnItemKeyedByItsConfigElementKeyIsReadBackIntoItsCollection()
        {
            var settings = new CountersCalcSettings();
            settings.TablesCountersSettings["Machines"] = new TableCountersCalcSettings { TableName = "Machines", IsTableStressByVisibility = true };
            var tree = new ModelSerializer(1) { map = new ConfigurationMap() }.CreateElementTree(typeof(CountersCalcSettings), settings, new CreateElementArguments(0) { Name = "Counters" });

            var read = (CountersCalcSettings)new ModelSerializer(1) { map = new ConfigurationMap() }.CreateInstance(typeof(CountersCalcSettings), tree, new CreateElementArguments(0) { Name = "Counters" });

            Assert.True(read.TablesCountersSettings["Machines"].IsTableStressByVisibility);
        }

        private static ConfigurationElement Tree(Settings settings) => new ModelSerializer(1) { map = new ConfigurationMap() }.CreateElementTree(typeof(Settings), settings, new CreateElementArguments(0) { Name = "Settings" });

        private static Settings Make(int port, params string[] items)
        {
            var settings = new Settings { Port = port };
            foreach (var name in items) settings.Items.Add(new Item { Name = name });
            return settings;
        }

        [ConfigurationRoot("Tests", Name = "Settings")]
        public class Settings
        {
            [ConfigAttribute] public int Port { get; set; }
            [ConfigElement(IsCollection = true)] public KeyedConfigurationCollection<Item> Items { get; set; } = new KeyedConfigurationCollection<Item>();
        }

        public class Item : IKeyedItem
        {
            [ConfigAttribute] public string Name { get; set; }
            public string GetKey() => Name;
        }

        private static ConfigurationBaseObject Read(string path)
        {
            ConfigurationCache cache = null;
            SyncType type = SyncType.Full;
            return new Version4CachedConfiguration().LoadConfigurationFile(ref cache, ref type, path, null);
        }

        // Data whose text is taken while its element is written; meanwhile another adapter reads
        // its own cache file.
        private class ReadsWhenWritten
        {
            private readonly string path;
            public ReadsWhenWritten(string path) => this.path = path;
            public override string ToString() => Read(path).RootElement.Name;
        }

        private static ModelChanges Changes(string model) => new ModelChanges { Version = new ModelVersion { ModelName = model } };

        private class Controller : IGeneralConfigurationController
        {
            public Controller(string model) => ModelDescriptor = new ModelDescriptor { ModelName = model };
            public List<ModelChanges> Written { get; } = new List<ModelChanges>();
            public object WriteChangesToLDSConfigObject(ModelChanges changes) { Written.Add(changes); return null; }
            public ModelDescriptor ModelDescriptor { get; }
            public ModelVersion Version => null;
            public int PublishOrder => 0;
            public int UpdateOrder => 0;
            public bool IsSharedStorage => true;
            public bool NotifyChanges => false;
            public bool Impersonate => false;
            public void Load(Stream cacheFile) { }
            public void Unload(Stream file) { }
            public void SetUpgrade() { }
            public void AcceptChanges(ModelChanges response) { }
            public void AcceptCommitResponse(ModelChanges request, ModelChanges response, object state = null) { }
            public void ApplyServerVersion(ModelData data) { }
            public void ExitOfflineMode() { }
            public void InitializeModel(int revision) { }
            public void FailPendingChanges(ModelChanges changes, object state, Exception exp) { }
            public bool HasAsyncChanges() => false;
            public ModelChanges GetAsyncChanges() => null;
            public void ReadModelFromOldObject(object configInstance) { }
            public ModelData GetModel() => null;
            public void CommitAsync() { }
        }
    }
}
