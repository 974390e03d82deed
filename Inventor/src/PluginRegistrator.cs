using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;
namespace Plugins.AutoDeskInventor
{
    [Finkit.ManicTime.Shared.Plugins.Plugin]
    public class PluginRegistrator
    {
        public PluginRegistrator(Finkit.ManicTime.Shared.Plugins.IServiceRegistry serviceRegistry)
        {
            serviceRegistry.RegisterInstance<IDocumentRetreiver>(new InventorRetriever());
        }
    }
}
