/*
 * Declares two plain enums, ApplyTo and AutoTagType, whose members take implicit values from zero.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    public enum ApplyTo
    {
        All,
        Selected,
        NotSelected,
    }

    public enum AutoTagType
    {
        Regular,
        Absorb,
        Append,
    }
}
