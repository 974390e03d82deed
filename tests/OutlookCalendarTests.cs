using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using ClientPlugins.Timelines.OutlookCalendar;
using ClientPlugins.Timelines.OutlookCalendar.Wizard;
using Finkit.ManicTime.Plugins;
using Finkit.ManicTime.Plugins.Activities;
using Finkit.ManicTime.Plugins.Groups;
using Finkit.ManicTime.Plugins.Timelines;
using Finkit.ManicTime.Shared.AppSettings;
using OutlookStandIn;
using Xunit;

namespace Tests
{
    public class OutlookCalendarTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 21);

        public OutlookCalendarTests()
        {
            OutlookApplication.SessionFolders.Clear();
        }

        private static MAPIFolder AddCalendar(string name, params AppointmentItem[] appointments)
        {
            var calendar = new MAPIFolder(name, MAPIFolder.AppointmentItemType);
            appointments.ToList().ForEach(calendar.Items.Add);
            OutlookApplication.SessionFolders.Add(calendar);
            return calendar;
        }

        private static AppointmentItem Appointment(string subject, DateTime start, double hours, string categories = null)
        {
            return new AppointmentItem { Subject = subject, Start = start, End = start.AddHours(hours), Categories = categories };
        }

        private static AddOutlookCalendarSourceTimelineViewModel LoadPage(Timeline editedTimeline = null)
        {
            var page = new AddOutlookCalendarSourceTimelineViewModel(new TimelineFactory((type, source) => new OutlookCalendarTimeline()), new TimelineEntityFactory(), new GlobalAppSettings())
            {
                State = new TimelineEditorWizardState { EditedTimeline = editedTimeline }
            };
            page.OnViewLoaded(false);
            return page;
        }

        private static bool SaveChanges(AddOutlookCalendarSourceTimelineViewModel page)
        {
            return (bool)typeof(AddOutlookCalendarSourceTimelineViewModel).GetMethod("SaveChanges", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
        }

        [Fact]
        public void TheOnlyCalendarIsTickedEvenInsideAMailFolder()
        {
            var inbox = new MAPIFolder("Inbox", MAPIFolder.MailItemType);
            inbox.Folders.Add(new MAPIFolder("Team calendar", MAPIFolder.AppointmentItemType));
            OutlookApplication.SessionFolders.Add(inbox);

            var item = Assert.Single(LoadPage().OutlookCalendars);

            Assert.Equal("Team calendar", item.OutlookCalendarFolder.Name);
            Assert.True(item.IsChecked);
        }

        [Fact]
        public void AnEditedTimelineIsRestored()
        {
            AddCalendar("Calendar");
            var holidays = AddCalendar("Holidays");
            var timeline = new OutlookCalendarTimeline
            {
                DisplayName = "Mine",
                UpdateInterval = TimeSpan.FromMinutes(5),
                OutlookCalendars = { new OutlookCalendar { OutlookCalendarId = holidays.EntryID } }
            };

            var page = LoadPage(timeline);

            Assert.Equal(new[] { false, true }, page.OutlookCalendars.Select(c => c.IsChecked));
            Assert.Equal("Mine", page.Title);
            Assert.Equal("300", page.UpdateInterval);
            Assert.False(page.UseCategories);
        }

        [Fact]
        public void SaveAddsANewTimelineAndUpdatesAnEditedOne()
        {
            var calendar = AddCalendar("Calendar", Appointment("Stand-up", DateTime.Today.AddHours(9), 0.25));

            var page = LoadPage();
            page.Title = "Work";
            Assert.True(SaveChanges(page));
            var added = Assert.IsType<OutlookCalendarTimeline>(page.State.AddedTimeline);
            Assert.Equal("Work", added.DisplayName);
            Assert.Equal(TimeSpan.FromSeconds(600), added.UpdateInterval);
            Assert.Equal(calendar.EntryID, Assert.Single(added.OutlookCalendars).OutlookCalendarId);

            added.OutlookCalendars[0].Color = 42;
            var edited = LoadPage(added);
            edited.UpdateInterval = "60";
            Assert.True(SaveChanges(edited));
            Assert.Same(added, edited.State.UpdatedTimeline);
            Assert.Null(edited.State.AddedTimeline);
            Assert.Equal(TimeSpan.FromSeconds(60), added.UpdateInterval);
            Assert.Equal(42, added.OutlookCalendars[0].Color);
        }

        [Fact]
        public void SaveFailsWithNothingTickedOrWhenTheImportThrows()
        {
            AddCalendar("Calendar");
            AddCalendar("Holidays");
            var page = LoadPage();
            Assert.False(SaveChanges(page));
            Assert.Null(page.Error);

            page.OutlookCalendars[0].IsChecked = true;
            OutlookApplication.SessionFolders.RemoveAt(0);
            Assert.False(SaveChanges(page));
            Assert.IsType<COMException>(page.Error);
            Assert.Null(page.State.AddedTimeline);
        }

        private static List<Activity> Import(bool useCategories, TimeSpan dayStartShift, params MAPIFolder[] folders)
        {
            var calendars = folders.Select(f => new OutlookCalendar { Name = f.Name, OutlookCalendarId = f.EntryID, Color = 7 }).ToList();
            return OutlookCalendarImporter.GetEvents(calendars, useCategories, () => new Group(), () => new Activity(), Day, Day.AddDays(1), dayStartShift);
        }

        [Fact]
        public void ImportTakesTheShiftedDayWithRecurrences()
        {
            var calendar = AddCalendar("Calendar",
                Appointment("Before the shifted day", Day.AddHours(1), 0.5),
                new AppointmentItem { Subject = "Daily", Start = Day.AddDays(-1).AddHours(9), End = Day.AddDays(-1).AddHours(10), Occurrences = 3 },
                Appointment("Overlapping the start", Day.AddHours(1.5), 1),
                Appointment("Night after", Day.AddDays(1).AddHours(1), 0.5),
                Appointment("Next day", Day.AddDays(1).AddHours(9), 1));

            var activities = Import(false, TimeSpan.FromHours(2), calendar).OrderBy(a => a.StartTime).ToList();

            Assert.Equal(new[] { "Overlapping the start", "Daily", "Night after" }, activities.Select(a => a.DisplayName));
            Assert.Equal(Day.AddHours(9), activities[1].StartTime);
        }

        [Fact]
        public void ImportGroupsByCategoryOrByCalendar()
        {
            var calendar = AddCalendar("Calendar",
                Appointment("Stand-up", Day.AddHours(9), 0.25, "Team"),
                Appointment("Review", Day.AddHours(13), 1),
                Appointment("Retro", Day.AddHours(15), 1, "Team"));

            var byCategory = Import(true, TimeSpan.Zero, calendar);
            Assert.Equal(new[] { "Team", "Calendar", "Team" }, byCategory.Select(a => a.Group.DisplayName));
            Assert.Same(byCategory[0].Group, byCategory[2].Group);
            Assert.Equal(7, byCategory[1].Group.Color);

            var byCalendar = Import(false, TimeSpan.Zero, calendar);
            Assert.Single(byCalendar.Select(a => a.Group).Distinct());
        }
    }
}
