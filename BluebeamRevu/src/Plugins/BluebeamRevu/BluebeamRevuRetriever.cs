/*
 * Supplies document details for Bluebeam Revu windows to the tracker. It recognises Revu processes
 * by name, takes the active document name from the window title, and looks it up in a per-process
 * archive file in the roaming application data folder. The archive is parsed through
 * DocumentFileReader and cached per process id as a dictionary from lowercased file name to
 * record. The file's last write time is kept alongside, so the archive is parsed again only after
 * it changes. A matched record becomes a PDF DocumentInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Finkit.ManicTime.Shared;
using Finkit.ManicTime.Shared.Extensions;
using Finkit.ManicTime.Shared.Helpers;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;

namespace Plugins.BluebeamRevu
{
    [DocumentRetreiver(DocumentCacheOption = DocumentCacheOption.StoreSpecificInterval)]
    public class BluebeamRevuRetriever : DocumentRetreiverBase
    {
        /// <summary>
        /// UTC last write time of each process's archive when it was last parsed;
        /// UpdateBaseDocInfos compares it with the file to decide whether to read it again.
        /// </summary>
        private readonly Dictionary<int, DateTime> _lastBaseDocInfoRead = new Dictionary<int, DateTime>();
        /// <summary>
        /// Parsed archive per process id; an empty dictionary marks a process whose archive was
        /// missing when it was checked.
        /// </summary>
        private readonly Dictionary<int, ReadOnlyDictionary<string, DocumentRecord>> BaseDocInfosByPid =
            new Dictionary<int, ReadOnlyDictionary<string, DocumentRecord>>();

        protected override bool CheckForProcess(ApplicationInfo application)
        {
            return application.ProcessName is string processName
                   && processName.ContainsAny("Revu.exe", "Revu64.exe");
        }

        protected override DocumentInfo GetDocumentInfo(ApplicationInfo application)
        {
            // Without a process id the archive path cannot be built, so no document is reported.
            if (!(application.ProcessId is int applicationProcessId))
            {
                return null;
            }

            try
            {
                var title = GetActiveDocTitle(application.Title);

                if (title == null)
                {
                    return null;
                }

                // The cache is refreshed before the lookup so that a document opened since the
                // last read can be found.
                UpdateBaseDocInfos(applicationProcessId);

                // Any trailing '*' is stripped from the title before the lookup, so 'plan.pdf*'
                // matches the key 'plan.pdf'.
                var baseDocInfos = CollectionExtensions.GetValueOrDefault(BaseDocInfosByPid, applicationProcessId);
                // Keys are lowercased file names, so the title is lowercased for the lookup too.
                var baseDocInfo = baseDocInfos == null
                    ? null
                    : DictionaryExtensions.GetValueOrDefault<string, DocumentRecord>(baseDocInfos, title.TrimEnd('*').ToLower());

                if (baseDocInfo == null)
                {
                    DebugLogger.LogDebug("No base doc info found for document " + title + ",");
                    return null;
                }

                return GetDocumentInfo(baseDocInfo);
            }
            catch (Exception ex)
            {
                // Any failure is reported and returned as no document rather than passed on to the
                // tracker.
                ex.Report();
                return null;
            }
        }

        private string GetActiveDocTitle(string windowTitle)
        {
            if (string.IsNullOrEmpty(windowTitle))
            {
                return null;
            }

            // The quoted form is tried first, so '"plan.pdf" - Revu' gives plan.pdf. Otherwise
            // everything before ' - Revu' is taken, so 'plan.pdf - Revu' also gives plan.pdf.
            return GetMatchingTitle(@"""(.*)"" - Revu") ?? GetMatchingTitle(@"(.*) - Revu");

            string GetMatchingTitle(string pattern)
            {
                Match match;
                try
                {
                    match = Regex.Match(windowTitle, pattern);
                }
                catch (Exception ex)
                {
                    ex.Report();
                    return null;
                }

                if (!match.Success && match.Groups.Count < 2)
                {
                    return null;
                }

                return match.Groups.Cast<Group>().Skip(1).Select(p => p.Value.Trim()).FirstOrDefault();
            }
        }

        private void UpdateBaseDocInfos(int applicationProcessId)
        {
            var file = new FileInfo(GetRevuDatFilePath(applicationProcessId));

            // A missing archive is stored once as an empty dictionary with no timestamp. When the
            // file appears later, its write time is later than the default DateTime, so it is
            // parsed.
            if (!file.Exists)
            {
                if (!BaseDocInfosByPid.ContainsKey(applicationProcessId))
                {
                    LOG.Debug("File " + file.FullName + " does not exist!");
                    BaseDocInfosByPid.Add(applicationProcessId, ReadOnlyDictionary<string, DocumentRecord>.Empty);
                }

                return;
            }

            // Parsing is skipped when a dictionary is cached and the file has not been written
            // since the last read.
            if (CollectionExtensions.GetValueOrDefault(BaseDocInfosByPid, applicationProcessId) != null
                && file.LastWriteTimeUtc
                   <= CollectionExtensions.GetValueOrDefault(_lastBaseDocInfoRead, applicationProcessId))
            {
                return;
            }

            // Records that share a lowercased file name collapse to the one with the latest
            // LastModified. For example, Plan.pdf listed from two folders keeps only the newer
            // entry.
            BaseDocInfosByPid[applicationProcessId] = ReadBaseDocInfos(file)
                .Select(
                    docInfo => new
                    {
                        Key = docInfo.FileName.ToLower(),
                        DocInfo = docInfo
                    })
                .GroupBy(x => x.Key)
                .Select(x => x.OrderByDescending(entry => entry.DocInfo.LastModified).First())
                .ToReadOnlyDictionary(x => x.Key, x => x.DocInfo);

            _lastBaseDocInfoRead[applicationProcessId] = file.LastWriteTimeUtc;
        }

        private DocumentRecord[] ReadBaseDocInfos(FileInfo file)
        {
            // A read or parse error gives an empty array, which is still cached with the current
            // write time. The file is tried again only after it changes.
            try
            {
                using var stream = file.OpenRead();
                // The archive's length-prefixed strings are decoded as UTF-16 little-endian.
                using var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);

                return DocumentFileReader.ReadDocuments(reader);
            }
            catch (Exception ex)
            {
                LOG.Debug("Unable to read file " + file.FullName, ex);
                return new DocumentRecord[0];
            }
        }

        private DocumentInfo GetDocumentInfo(DocumentRecord baseDocInfo)
        {
            var doc = new DocumentInfo();
            doc.SetDocumentName(baseDocInfo.FileName);
            doc.SetFilePath(Path.Combine(baseDocInfo.FilePath, baseDocInfo.FileName));
            doc.SetDocumentType("PDF_Type");
            return doc;
        }

        private string GetRevuDatFilePath(int processId)
        {
            // Each Revu process has its own archive; for example, process 4321 maps to Bluebeam
            // Software\Revu\4321\Revuarchive.dat under the roaming folder.
            var roamingAppFolder =
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            return Path.Combine(
                Path.Combine(roamingAppFolder, string.Format("Bluebeam Software\\Revu\\{0}", processId)),
                "Revuarchive.dat");
        }
    }
}
