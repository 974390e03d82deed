using System;
using System.IO;
using ManicTime.Client.Win.Migrator;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class MigratorTests
    {
        private static (int, string) Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                return (Program.Main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void MainPrintsTheCommandAndItsOptions()
        {
            var (code, output) = Run("migrate", "DataDir", "/tmp/a", "Profiler");

            Assert.Equal(0, code);
            Assert.Contains("Command: migrate", output);
            Assert.Contains("DataDir: /tmp/a", output);
            Assert.Contains("Profiler: ", output);
        }

        [Fact]
        public void MainWithoutArgumentsPrintsTheUsageAndFails()
        {
            var (code, output) = Run();

            Assert.Equal(1, code);
            Assert.Contains("Usage", output);
            Assert.Contains("SourceDatabaseFile", output);
        }

        [Fact]
        public void ParserRules()
        {
            var result = CommandLineParser.Parse(
                new[] { "datadir", "stray", "logsdir", "Profiler", "LOGSDIR", "second", "profiler", "TempDir" },
                CommandLineParameters.All);

            // The first argument is the command even when it names an option.
            Assert.Equal("datadir", result.Command);
            // Names match without case and are keyed by their declared name; a value option takes
            // the next argument, and the first occurrence wins.
            Assert.Equal("Profiler", result.Parameters["LogsDir"]);
            Assert.Equal("", result.Parameters["Profiler"]);
            // Unknown words are skipped and a value option left without a value is dropped.
            Assert.Equal(2, result.Parameters.Count);
        }
    }
}
