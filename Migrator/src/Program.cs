using System;
using System.Linq;
using ManicTime.Client.Win.Migrator.CommandLineParsing;

namespace ManicTime.Client.Win.Migrator
{
    public static class Program
    {
        /// <summary>
        /// Parses the command line and shows what was recognised; no arguments shows the usage and
        /// returns 1.
        /// </summary>
        public static int Main(string[] args)
        {
            var result = CommandLineParser.Parse(args, CommandLineParameters.All);
            if (result == null)
            {
                Console.WriteLine("Usage: Migrator <command> " + string.Join(" ",
                    CommandLineParameters.All.Select(p => p.HasValue ? "[" + p.Name + " <value>]" : "[" + p.Name + "]")));
                return 1;
            }

            Console.WriteLine("Command: " + result.Command);
            foreach (var parameter in result.Parameters)
            {
                Console.WriteLine(parameter.Key + ": " + parameter.Value);
            }

            return 0;
        }
    }
}
