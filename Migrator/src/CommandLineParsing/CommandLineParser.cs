/*
 * Splits an argument array into a command and a name-to-value map. The first argument is always
 * the command. A later argument is recorded only if it matches a known parameter name, compared
 * case-insensitively. If that parameter takes a value, the next argument becomes its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParser
    {
        public static CommandLineParserResult Parse(string[] args, params CommandLineParameter[] commandLineParameters)
        {
            if (args.Length < 1)
            {
                // An empty args array returns null rather than an empty result, so callers must
                // check for null.
                return null;
            }

            string command = null;
            var parameters = new Dictionary<string, string>();

            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];

                if (i == 0)
                {
                    command = arg;
                    continue;
                }

                var commandLineParameter = commandLineParameters.FirstOrDefault(x => string.Equals(x.Name, args[i], StringComparison.OrdinalIgnoreCase));

                if (commandLineParameter == null)
                {
                    continue;
                }

                string value = null;

                if (commandLineParameter.HasValue)
                {
                    // Steps past the value so it is not matched as a name itself; for example, "x
                    // DataDir C:\d" stores C:\d under DataDir.
                    i++;
                    if (args.Length > i)
                    {
                        value = args[i];
                    }
                }
                else
                {
                    value = string.Empty;
                }

                // A value-taking parameter given as the last argument has no value and is dropped.
                if (value == null)
                {
                    continue;
                }

                // The first occurrence wins, and any later duplicate's value argument is still
                // skipped.
                if (parameters.ContainsKey(commandLineParameter.Name))
                {
                    continue;
                }

                // The key uses the declared casing, not the casing that was typed.
                parameters.Add(commandLineParameter.Name, value);
            }

            return new CommandLineParserResult(command, parameters);
        }
    }
}
