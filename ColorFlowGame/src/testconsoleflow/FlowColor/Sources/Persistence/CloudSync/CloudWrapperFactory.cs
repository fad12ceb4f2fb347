/*
 * Builds one player's persistence objects through the DI container in dependency order: an
 * EventStore keyed by the Facebook id, a CloudSync over it, a CloudStorage given both, then a
 * CloudWrapper that shares that same EventStore.
 */
using UnityEngine;
using Zenject;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class CloudWrapperFactory
    {
        private DiContainer _container;

        public CloudWrapperFactory(DiContainer container)
        {
            _container = container;
        }

        public CloudWrapper Create(string fbId)
        {
            var eventStore = _container.Instantiate<EventStore>(new object[] { fbId});
            var cloudSync = _container.Instantiate<CloudSync>(new object[] { eventStore });
            var cloudStorage = _container.Instantiate<CloudStorage>(new object[] { fbId, cloudSync });

            return _container.Instantiate<CloudWrapper>(new object[] { fbId, eventStore, cloudStorage });
        }
    }
}
