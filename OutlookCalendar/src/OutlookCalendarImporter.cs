using System;
using System.Collections.Generic;
using Finkit.ManicTime.Plugins.Activities;
using Finkit.ManicTime.Plugins.Groups;
using Microsoft.VisualBasic;

namespace ClientPlugins.Timelines.OutlookCalendar
{
	/// <summary>
	/// Reads calendars from the running Outlook through its object model.
	/// </summary>
	public static class OutlookCalendarImporter
	{
		// Outlook's olAppointmentItem: folders holding this item type are calendars.
		private const int AppointmentItemType = 1;

		public static List<OutlookCalendarFolder> GetAllCalendarFolders()
		{
			var calendarFolders = new List<OutlookCalendarFolder>();
			AddCalendarFolders(GetSession().Folders, calendarFolders);
			return calendarFolders;
		}

		private static void AddCalendarFolders(dynamic folders, List<OutlookCalendarFolder> calendarFolders)
		{
			foreach (dynamic folder in folders)
			{
				if (folder.DefaultItemType == AppointmentItemType)
				{
					calendarFolders.Add(new OutlookCalendarFolder { Id = folder.EntryID, Name = folder.Name });
				}
				AddCalendarFolders(folder.Folders, calendarFolders);
			}
		}

		/// <summary>
		/// The appointments of the calendars that overlap the range shifted by the day start
		/// shift, each an activity in its calendar's group or, with categories, its categories'
		/// group.
		/// </summary>
		public static List<Activity> GetEvents(List<OutlookCalendar> calendars, bool useCategories, Func<Group> createGroupFunc, Func<Activity> createActivityFunc, DateTime from, DateTime to, TimeSpan dayStartShift)
		{
			dynamic session = GetSession();
			DateTime start = from + dayStartShift;
			DateTime end = to + dayStartShift;
			string filter = "[Start] < '" + end.ToString("g") + "' AND [End] > '" + start.ToString("g") + "'";
			var activities = new List<Activity>();
			foreach (OutlookCalendar calendar in calendars)
			{
				var groups = new Dictionary<string, Group>();
				dynamic items = session.GetFolderFromID(calendar.OutlookCalendarId).Items;
				// Recurring appointments give one item per occurrence only when sorted by start.
				items.IncludeRecurrences = true;
				items.Sort("[Start]");
				foreach (dynamic appointment in items.Restrict(filter))
				{
					string categories = useCategories ? (string)appointment.Categories : null;
					string groupName = string.IsNullOrEmpty(categories) ? calendar.Name : categories;
					if (!groups.TryGetValue(groupName, out Group group))
					{
						group = createGroupFunc();
						group.DisplayName = groupName;
						group.Color = calendar.Color;
						groups.Add(groupName, group);
					}
					Activity activity = createActivityFunc();
					activity.DisplayName = appointment.Subject;
					activity.StartTime = appointment.Start;
					activity.EndTime = appointment.End;
					activity.Group = group;
					activities.Add(activity);
				}
			}
			return activities;
		}

		private static dynamic GetSession()
		{
			dynamic outlook = Interaction.CreateObject("Outlook.Application");
			return outlook.GetNamespace("MAPI");
		}
	}
}
