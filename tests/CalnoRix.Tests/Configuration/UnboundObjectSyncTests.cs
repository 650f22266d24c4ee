using CalnoRix.Configuration;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // How a configuration object that no instance is bound to takes the store's updates.
    public class UnboundObjectSyncTests
    {
        private static ConfigurationElement Element(string name, object data = null)
        {
            return new ConfigurationElement { Name = name, Data = data, Children = new ConfigurationElementCollection<ConfigurationElement>() };
        }

        private static ConfigurationElementUpdate Update(UpdateRequestType type, string path, ConfigurationElement element = null)
        {
            return new ConfigurationElementUpdate { UpdateType = type, ElementPath = path, Element = element };
        }

        [Fact]
        public void UpdatesChangeAddAndRemoveElementsByTheirPathUnderTheRoot()
        {
            var root = Element("Root");
            root.Children.Add(Element("A", 1));
            root.Children.Add(Element("B"));
            var config = new ConfigurationBaseObject { RootElement = root };

            var updates = new ElementsUpdateCollection
            {
                Update(UpdateRequestType.Update, "Root\\A", Element("A", 2)),
                Update(UpdateRequestType.Remove, "Root\\B"),
                Update(UpdateRequestType.Add, "Root\\C", Element("C", 3)),
                Update(UpdateRequestType.Add, "Other\\D", Element("D")),
            };
            config.SyncUpdatesForUnbindedObject(updates);

            Assert.Equal(2, root.Children["A"].Data);
            Assert.Null(root.Children["B"]);
            Assert.Equal(3, root.Children["C"].Data);
            Assert.Null(root.Children["D"]);
        }
    }
}
