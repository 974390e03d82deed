// Example tracker host: a stand-in for the desktop host program's document tracking. It creates
// each tracker plug-in with a service registry and asks every registered retriever for the
// document of the application given on the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace TrackerHost
{
    public static class Program
    {
        private class ServiceRegistry : IServiceRegistry
        {
            public List<object> Instances { get; } = new List<object>();

            public void RegisterInstance<T>(T instance) => Instances.Add(instance);
        }

        /// <summary>Arguments: process name, process id, exe file name, window title.</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("Usage: TrackerHost <process name> <process id> <exe file name> <window title>");
                return 2;
            }

            var registry = new ServiceRegistry();
            new Plugins.BluebeamRevu.PluginRegistrator(registry);
            new Plugins.AutoDeskInventor.PluginRegistrator(registry);
            new Plugins.Visio.PluginRegistrator(registry);

            var application = new ApplicationInfo
            {
                ProcessName = args[0],
                ProcessId = int.TryParse(args[1], out var processId) ? processId : (int?)null,
                ExeFileName = args[2],
                Title = args[3]
            };
            var document = registry.Instances.OfType<IDocumentRetreiver>()
                .Select(retriever => retriever.GetDocument(application))
                .FirstOrDefault(found => found != null);
            if (document == null)
            {
                Console.WriteLine("No document found.");
                return 1;
            }

            Console.WriteLine("Name: " + document.DocumentName);
            Console.WriteLine("Path: " + document.FilePath);
            Console.WriteLine("Type: " + document.DocumentType);
            return 0;
        }
    }
}
