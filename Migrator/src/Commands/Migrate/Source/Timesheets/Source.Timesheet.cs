/*
 * Lists timesheet date range choices; each carries EnumMember, so data contract serialization
 * writes the member name rather than its number.
 */
using System.Runtime.Serialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
/// <summary>
/// No values are assigned, so members run 0 through 14 in declaration order, and inserting one
/// mid-list shifts every later number.
/// </summary>
public enum SourceDateRangeType
    {
        [EnumMember]
Today,

        [EnumMember]
        Week,

        [EnumMember]
        Month,

        [EnumMember]
        Year,

        // relative to today

        [EnumMember]
        WeekToDate,

        [EnumMember]
        MonthToDate,

        [EnumMember]
        YearToDate,

        [EnumMember]
        PreviousWeek,

        [EnumMember]
        PreviousMonth,

        [EnumMember]
        PreviousYear,

        [EnumMember]
        Last7Days,

        [EnumMember]
        Last30Days,

        [EnumMember]
        LastYear,

        [EnumMember]
        Custom,

        [EnumMember]
        MaxRange,
    }
}
