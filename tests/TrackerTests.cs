using System;
using System.IO;
using System.Text;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.AutoDeskInventor;
using Plugins.Visio;
using Xunit;

namespace Tests
{
    public class TrackerTests : IDisposable
    {
        private const string ProcessId = "4242";
        private readonly string appData = Path.Combine(Path.GetTempPath(), "tracker-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public TrackerTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // The same path the retriever builds for the process's history file.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bluebeam Software\\Revu\\" + ProcessId);
            Directory.CreateDirectory(folder);
            using (var writer = new BinaryWriter(File.Create(Path.Combine(folder, "Revuarchive.dat")), Encoding.Unicode))
            {
                writer.Write(1u);
                writer.Write(0L);
                writer.Write(3u);
                WriteRecord(writer, "/old", "a.pdf", 100);
                WriteRecord(writer, "/docs", "A.pdf", 300);
                WriteRecord(writer, "/other", "b.pdf", 200);
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
            Directory.Delete(appData, true);
        }

        private static void WriteRecord(BinaryWriter writer, string path, string name, long ticks)
        {
            writer.Write(0L);
            writer.Write((byte)0);
            writer.Write(path);
            writer.Write(name);
            writer.Write(ticks);
            writer.Write(1);
            writer.Write("author");
            writer.Write(" description ");
        }

        private static (int, string) Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                return (TrackerHost.Program.Main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Theory]
        [InlineData("\"a.pdf\" - Revu")]
        [InlineData("a.pdf - Revu")]
        [InlineData("a.pdf* - Revu")]
        [InlineData("A.PDF - Revu")]
        public void RevuWindowGivesTheNewestRecordOfItsDocument(string title)
        {
            var (code, output) = Run("Revu.exe", ProcessId, "Revu.exe", title);

            Assert.Equal(0, code);
            Assert.Contains("Name: A.pdf", output);
            Assert.Contains("Path: " + Path.Combine("/docs", "A.pdf"), output);
            Assert.Contains("Type: PDF_Type", output);
        }

        [Theory]
        [InlineData("Revu.exe", "4343", "a.pdf - Revu")]
        [InlineData("Revu.exe", ProcessId, "a.pdf")]
        [InlineData("notepad.exe", ProcessId, "a.pdf - Revu")]
        public void RevuGivesNothingWithoutItsFileTitleOrProcess(string processName, string processId, string title)
        {
            var (code, output) = Run(processName, processId, processName, title);

            Assert.Equal(1, code);
            Assert.Contains("No document found.", output);
        }

        private class InventorProbe : InventorRetriever
        {
            public bool Answers(ApplicationInfo application) => CheckForProcess(application);
        }

        private class VisioProbe : VisioRetriever
        {
            public bool Answers(ApplicationInfo application) => CheckForProcess(application);
        }

        [Fact]
        public void InventorAndVisioAnswerOnlyTheirOwnProcess()
        {
            var inventor = new ApplicationInfo { ProcessName = "Inventor.exe", ExeFileName = "Inventor.exe" };
            var visio = new ApplicationInfo { ProcessName = "VISIO.EXE", ExeFileName = "visio.exe" };

            Assert.True(new InventorProbe().Answers(inventor));
            Assert.False(new InventorProbe().Answers(visio));
            Assert.True(new VisioProbe().Answers(visio));
            Assert.False(new VisioProbe().Answers(inventor));
        }
    }
}
