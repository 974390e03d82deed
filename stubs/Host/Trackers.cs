// Stand-in for the desktop host program's document-tracking side, which loads the tracker
// plug-ins; it is not rebuilt here. Only the members that the plug-ins call are present.
using System;
using System.Dynamic;
using System.IO;
using System.Reflection;

namespace Finkit.ManicTime.Shared.Plugins
{
    /// <summary>Marks a class that the host constructs with its service registry.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
    }

    public interface IServiceRegistry
    {
        void RegisterInstance<T>(T instance);
    }
}

namespace ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking
{
    public interface IDocumentRetreiver
    {
        DocumentInfo GetDocument(ApplicationInfo application);
    }

    /// <summary>The foreground application as the host sees it.</summary>
    public class ApplicationInfo
    {
        public string ProcessName { get; set; }
        public int? ProcessId { get; set; }
        public string Title { get; set; }
        public string ExeFileName { get; set; }
    }

    public class DocumentInfo
    {
        public string DocumentName { get; private set; }
        public string FilePath { get; private set; }
        public string DocumentType { get; private set; }

        public void SetDocumentName(string documentName) => DocumentName = documentName;
        public void SetFilePath(string filePath) => FilePath = filePath;
        public void SetDocumentType(string documentType) => DocumentType = documentType;
    }
}

namespace ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking
{
    using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

    public enum DocumentCacheOption
    {
        StoreSpecificInterval,
        CacheByWindow,
        FilePathWithClearNames
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DocumentRetreiverAttribute : Attribute
    {
        public DocumentCacheOption DocumentCacheOption { get; set; }
    }

    public abstract class DocumentRetreiverBase : IDocumentRetreiver
    {
        /// <summary>Asks the retriever for a document only when the application is its own.</summary>
        public DocumentInfo GetDocument(ApplicationInfo application)
        {
            return CheckForProcess(application) ? GetDocumentInfo(application) : null;
        }

        protected abstract bool CheckForProcess(ApplicationInfo application);

        protected abstract DocumentInfo GetDocumentInfo(ApplicationInfo application);
    }
}

namespace ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Pipeline
{
    public static class StringExtensions
    {
        public static bool Contains(this string value, string part, StringComparison comparison)
        {
            return value.IndexOf(part, comparison) >= 0;
        }
    }
}

namespace ManicTime.Client.Tracker.Win.Helpers
{
    using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

    public static class ApplicationInfoExtensions
    {
        /// <summary>The application's name: its process name without the extension.</summary>
        public static string Name(this ApplicationInfo application)
        {
            return Path.GetFileNameWithoutExtension(application.ProcessName ?? application.ExeFileName ?? "");
        }
    }
}

namespace Finkit.ManicTime.Common.Win32.COM
{
    public static class ReflectionDynamicWrapperExtension
    {
        /// <summary>Reads properties through reflection, which also reaches COM objects late-bound.</summary>
        public static dynamic AsDynamic(this object instance)
        {
            return instance == null ? null : new ReflectionDynamicWrapper(instance);
        }

        private class ReflectionDynamicWrapper : DynamicObject
        {
            private readonly object instance;

            public ReflectionDynamicWrapper(object instance)
            {
                this.instance = instance;
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                result = instance.GetType().InvokeMember(binder.Name, BindingFlags.GetProperty, null, instance, null);
                return true;
            }
        }
    }
}
