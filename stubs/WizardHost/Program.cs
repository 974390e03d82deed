// Example wizard host: a stand-in for the desktop host program's part in the Outlook calendar
// timeline wizard. It fills the Outlook stand-in from a text file, one appointment a line
// ("calendar; subject; start; end; categories"), shows the page's calendars and imports the events
// of the file's first day.
using System;
using System.IO;
using System.Linq;
using ClientPlugins.Timelines.OutlookCalendar;
using ClientPlugins.Timelines.OutlookCalendar.Wizard;
using Finkit.ManicTime.Plugins;
using Finkit.ManicTime.Plugins.Activities;
using Finkit.ManicTime.Plugins.Groups;
using Finkit.ManicTime.Plugins.Timelines;
using Finkit.ManicTime.Shared.AppSettings;
using OutlookStandIn;

namespace WizardHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: WizardHost <appointments file>");
                return 2;
            }

            var firstDay = DateTime.MaxValue;
            foreach (var fields in File.ReadAllLines(args[0]).Where(line => line.Trim() != "").Select(line => line.Split(';').Select(f => f.Trim()).ToArray()))
            {
                var calendar = OutlookApplication.SessionFolders.FirstOrDefault(f => f.Name == fields[0]);
                if (calendar == null)
                {
                    calendar = new MAPIFolder(fields[0], MAPIFolder.AppointmentItemType);
                    OutlookApplication.SessionFolders.Add(calendar);
                }
                var appointment = new AppointmentItem { Subject = fields[1], Start = DateTime.Parse(fields[2]), End = DateTime.Parse(fields[3]), Categories = fields.ElementAtOrDefault(4) };
                calendar.Items.Add(appointment);
                firstDay = firstDay == DateTime.MaxValue ? appointment.Start.Date : firstDay;
            }

            var settings = new GlobalAppSettings();
            var page = new AddOutlookCalendarSourceTimelineViewModel(new TimelineFactory((type, source) => new OutlookCalendarTimeline()), new TimelineEntityFactory(), settings)
            {
                State = new TimelineEditorWizardState()
            };
            page.OnViewLoaded(false);
            foreach (var item in page.OutlookCalendars)
            {
                Console.WriteLine((item.IsChecked ? "[x] " : "[ ] ") + item.OutlookCalendarFolder.Name);
            }

            var calendars = page.OutlookCalendars.Select(c => new OutlookCalendar { Name = c.OutlookCalendarFolder.Name, OutlookCalendarId = c.OutlookCalendarFolder.Id }).ToList();
            var activities = OutlookCalendarImporter.GetEvents(calendars, page.UseCategories, () => new Group(), () => new Activity(), firstDay, firstDay.AddDays(1), settings.GetSnapshot(null).DayStartShift);
            Console.WriteLine("Events of " + firstDay.ToString("d") + ":");
            foreach (var activity in activities)
            {
                Console.WriteLine(activity.Group.DisplayName + ": " + activity.DisplayName + " " + activity.StartTime.ToString("t") + " - " + activity.EndTime.ToString("t"));
            }
            return 0;
        }
    }
}
