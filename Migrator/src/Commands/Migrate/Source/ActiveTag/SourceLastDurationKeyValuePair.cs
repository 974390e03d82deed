namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// One entry of the last timer durations list.
    /// </summary>
    public class SourceLastDurationKeyValuePair
    {
    }
}
