/*
 * Carries the tags and notes last used with the stopwatch.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastStopwatchTag
    {
        public string[] LastTags { get; set; }
        public string LastNotes { get; set; }
    }
}
