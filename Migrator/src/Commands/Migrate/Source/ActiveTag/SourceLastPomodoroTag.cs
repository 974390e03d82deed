/*
 * Carries the tags and notes last used for pomodoro work periods and break periods.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastPomodoroTag
    {
        public string[] LastWorkTags { get; set; }
        public string LastWorkNotes { get; set; }
        public string[] LastBreakTags { get; set; }
        public string LastBreakNotes { get; set; }
    }
}
