/*
 * Holds what Parse returns: the first argument as the command, plus recognized parameters keyed by
 * their declared names, with flags mapped to empty strings.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParserResult
    {
        private readonly string command;
        private readonly IReadOnlyDictionary<string, string> parameters;
        
        public string Command => command;
        public IReadOnlyDictionary<string, string> Parameters => parameters;

        public CommandLineParserResult(string command, IReadOnlyDictionary<string, string> parameters)
        {
            this.command = command;
            this.parameters = parameters;
        }
    }
}
