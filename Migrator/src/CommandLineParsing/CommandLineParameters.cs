/*
 * Defines the fixed set of switches the parser recognizes, each marked as either consuming the
 * following argument as its value or acting as a bare flag.
 */
namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParameter
    {
        private readonly string name;
        private readonly bool hasValue;

        public string Name => name;
        public bool HasValue => hasValue;

        public CommandLineParameter(string name, bool hasValue)
        {
            this.name = name;
            this.hasValue = hasValue;
        }
    }

    public static class CommandLineParameters
    {
        public static readonly CommandLineParameter DataDir = new CommandLineParameter("DataDir", true);
        public static readonly CommandLineParameter LogsDir = new CommandLineParameter("LogsDir", true);
        public static readonly CommandLineParameter TempDir = new CommandLineParameter("TempDir", true);
        /// <summary>
        /// Profiler takes no value; when present, the parser records it with an empty string.
        /// </summary>
        public static readonly CommandLineParameter Profiler = new CommandLineParameter("Profiler", false);
        public static readonly CommandLineParameter Password = new CommandLineParameter("Password", true);
        public static readonly CommandLineParameter SourceDatabaseFile = new CommandLineParameter("SourceDatabaseFile", true);

        /// <summary>
        /// Parse ignores any name that is not in the parameter set passed to it, so a new switch
        /// must be added here as well as declared.
        /// </summary>
        public static readonly CommandLineParameter[] All = {DataDir, LogsDir, TempDir, Profiler, Password, SourceDatabaseFile};
    }
}
