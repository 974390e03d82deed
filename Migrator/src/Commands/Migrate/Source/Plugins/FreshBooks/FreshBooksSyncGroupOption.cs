/*
 * Defines FreshBooks sync grouping options, each marked EnumMember, with numeric values pinned
 * explicitly at 0–2.
 */
using System.Runtime.Serialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public enum FreshBooksSyncGroupOption
    {
        [EnumMember]
        DayTagNote = 0,

        [EnumMember]
        DayTagCombinedNotes = 1,

        [EnumMember]
        DayTagWithoutNotes = 2
    }
}
