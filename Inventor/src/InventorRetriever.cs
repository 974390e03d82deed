using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Finkit.ManicTime.Common.Win32.COM;
using Finkit.ManicTime.Shared;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Pipeline;
using ManicTime.Client.Tracker.Win.Helpers;
namespace Plugins.AutoDeskInventor
{
    [DocumentRetreiver(DocumentCacheOption = DocumentCacheOption.CacheByWindow)]
    public partial class InventorRetriever : DocumentRetreiverBase
    {
        private const uint RpcServerCallRetryLater = 0x8001010A;

        /// <inheritdoc />
        protected override bool CheckForProcess(ApplicationInfo application)
        {
            return application.Name().Contains("Inventor", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Asks the running application; while it is busy, the last document seen in the same
        /// window is given instead.
        /// </summary>
        protected override DocumentInfo GetDocumentInfo(ApplicationInfo application)
        {
            try
            {
                var document = QueryActiveDocument();
                _cachedDocuments[application.Title] = document;
                return document;
            }
            catch (COMException ex) when ((uint)ex.HResult == RpcServerCallRetryLater)
            {
                return _cachedDocuments.TryGetValue(application.Title, out var cached) ? cached : null;
            }
            catch (Exception ex)
            {
                ex.Report();
                return null;
            }
        }
        private DocumentInfo QueryActiveDocument()
        {
            dynamic app = null;
            try
            {
                app = Marshal.GetActiveObject("Inventor.Application");
                var activeDocument = ReflectionDynamicWrapperExtension.AsDynamic(app).ActiveDocument;
                var filenameFull = ReflectionDynamicWrapperExtension.AsDynamic(activeDocument).FullFileName;
                if( string.IsNullOrEmpty(filenameFull) )
                {
                    return null;
                }

                DocumentInfo document = new DocumentInfo();

                document.SetDocumentName(Path.GetFileName(filenameFull));
                document.SetFilePath(filenameFull);
                document.SetDocumentType("Inventor");
                return document;
            }
            finally
            {
                if (app != null)
                {
                    Marshal.ReleaseComObject(app);
                }
            }
        }
        private readonly Dictionary<string, DocumentInfo> _cachedDocuments = new Dictionary<string, DocumentInfo>();
    }
}
