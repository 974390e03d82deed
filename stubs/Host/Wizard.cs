// Stand-in for the desktop host program's timeline wizard, timeline model and UI base types that
// the calendar timeline plug-ins use; the host is not rebuilt here. Called members only.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Finkit.ManicTime.Plugins.Timelines;

namespace Finkit.ManicTime.Client.Views
{
    public abstract class WizardModel<TState> : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string HelpTopic { get; set; }
        public TState State { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void OnViewLoaded(bool isReloaded)
        {
        }

        public abstract Task<bool> CanMoveToNextPage();

        public abstract WizardModel<TState> GetNextPage();

        public abstract bool IsLastPage { get; }
    }
}

namespace Finkit.ManicTime.Client.Main.Views
{
    public class ViewControl : UserControl
    {
    }
}

namespace Finkit.ManicTime.Plugins.Timelines
{
    public class Timeline
    {
        public string DisplayName { get; set; }
        public TimeSpan UpdateInterval { get; set; }
        public string SourceTypeName { get; set; }
        public string SourceAddress { get; set; }
    }

    /// <summary>The wizard's result: the timeline being edited, or the one added or updated.</summary>
    public class TimelineEditorWizardState
    {
        public Timeline EditedTimeline { get; set; }
        public Timeline AddedTimeline { get; private set; }
        public Timeline UpdatedTimeline { get; private set; }

        public void AddTimeline(Timeline timeline) => AddedTimeline = timeline;

        public void UpdateTimeline(Timeline timeline) => UpdatedTimeline = timeline;
    }
}

namespace Finkit.ManicTime.Plugins
{
    public interface ITimelineFactory
    {
        Timeline Create(string timelineType, string sourceType);
    }

    public interface ITimelineEntityFactory
    {
        T Create<T>(Timeline timeline) where T : new();
    }

    /// <summary>Makes timelines the way its caller gives, as a plug-in's registration would.</summary>
    public class TimelineFactory : ITimelineFactory
    {
        private readonly Func<string, string, Timeline> create;

        public TimelineFactory(Func<string, string, Timeline> create)
        {
            this.create = create;
        }

        public Timeline Create(string timelineType, string sourceType) => create(timelineType, sourceType);
    }

    public class TimelineEntityFactory : ITimelineEntityFactory
    {
        public T Create<T>(Timeline timeline) where T : new() => new T();
    }
}

namespace Finkit.ManicTime.Plugins.Groups
{
    public class Group
    {
        public string DisplayName { get; set; }
        public int Color { get; set; }
    }
}

namespace Finkit.ManicTime.Plugins.Activities
{
    using Finkit.ManicTime.Plugins.Groups;

    public class Activity
    {
        public string DisplayName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Group Group { get; set; }
    }
}

namespace Finkit.ManicTime.Common
{
    public static class WebTopics
    {
        public const string HelpAddOutlookTimeline = "HelpAddOutlookTimeline";
        public const string HelpAddExchangeTimeline = "HelpAddExchangeTimeline";
    }
}

namespace Finkit.ManicTime.Common.Core
{
    public static class Clock
    {
        public static DateTimeOffset Now() => DateTimeOffset.Now;
    }
}

namespace Finkit.ManicTime.Common.Localization
{
    /// <summary>No translation files are shipped with the stand-in: each key stands for itself.</summary>
    public class Translation
    {
        public static Translation Current { get; } = new Translation();

        public string this[string key] => key;
    }
}
