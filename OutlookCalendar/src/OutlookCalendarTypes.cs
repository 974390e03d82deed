using System.Collections.Generic;
using Finkit.ManicTime.Plugins.Timelines;

namespace ClientPlugins.Timelines.OutlookCalendar
{
	/// <summary>
	/// A calendar folder of the running Outlook; Id is the folder's EntryID.
	/// </summary>
	public class OutlookCalendarFolder
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}

	/// <summary>
	/// A calendar folder as the wizard lists it, with its tick.
	/// </summary>
	public class OutlookCalendarModelItem
	{
		public OutlookCalendarFolder OutlookCalendarFolder { get; set; }

		public bool IsChecked { get; set; }
	}

	/// <summary>
	/// A calendar that a timeline imports, with the colour of its group.
	/// </summary>
	public class OutlookCalendar
	{
		public string Name { get; set; }

		public string OutlookCalendarId { get; set; }

		public int Color { get; set; }
	}

	public class OutlookCalendarTimeline : Timeline
	{
		public List<OutlookCalendar> OutlookCalendars { get; set; } = new List<OutlookCalendar>();

		public bool UseCategories { get; set; }
	}
}
