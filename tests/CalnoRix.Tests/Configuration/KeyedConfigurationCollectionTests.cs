using System;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Store.Domain;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // Items of a keyed configuration collection are filed, replaced and removed under their own key.
    public class KeyedConfigurationCollectionTests
    {
        [Fact]
        public void ItemsAreAddedReplacedAndRemovedUnderTheirOwnKey()
        {
            var collection = new KeyedConfigurationCollection<SBAAllowedEntityType>();
            var hosts = new SBAAllowedEntityType { eEntityType = eEntityType.Hosts };
            collection.Add(hosts);
            collection.Add(new SBAAllowedEntityType { eEntityType = eEntityType.RDPCnnection });

            var newHosts = new SBAAllowedEntityType { eEntityType = eEntityType.Hosts };
            collection[newHosts.GetKey()] = newHosts;
            bool removed = collection.Remove("RDPCnnection");

            Assert.True(removed);
            Assert.Equal(new[] { "Hosts" }, collection.Keys.ToArray());
            Assert.Same(newHosts, collection["Hosts"]);
        }

        [Fact]
        public void AnItemWhoseKeyIsTakenIsNotAddedTwice()
        {
            var collection = new KeyedConfigurationCollection<SBAAllowedEntityType>();
            collection.Add(new SBAAllowedEntityType { eEntityType = eEntityType.Hosts });

            Assert.Throws<ArgumentException>(() => collection.Add(new SBAAllowedEntityType { eEntityType = eEntityType.Hosts }));
            Assert.Single(collection);
        }
    }
}
