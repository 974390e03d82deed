/*
 * Wraps, as a settable list, one SourceLastDurationKeyValuePair per last timer duration.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastTimerDurations
    {
        public List<SourceLastDurationKeyValuePair> LastTimerDurationList { get; set; }
    }
}
