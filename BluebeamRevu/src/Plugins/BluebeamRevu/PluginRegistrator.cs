/*
 * Registers one BluebeamRevuRetriever instance as an IDocumentRetreiver with the service registry
 * when the plugin is constructed.
 */
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.BluebeamRevu
{
    [Plugin]
    public class PluginRegistrator
    {
        public PluginRegistrator(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.RegisterInstance<IDocumentRetreiver>(
                new BluebeamRevuRetriever());
        }
    }
}
