/*
 * A single-page wizard step that lets the user choose calendar folders, a title, an update
 * interval in seconds and whether to use categories, then creates or updates a calendar timeline
 * from those choices. OnViewLoaded fills the folder list from the importer; when editing, it ticks
 * the folders already on the timeline and copies that timeline's settings back into the fields.
 * When the wizard asks to advance, CanMoveToNextPage runs TestSettings on the UI dispatcher from a
 * pool task. TestSettings repairs the interval, then SaveChanges builds the timeline, imports
 * today's events as a trial run, and adds or updates the timeline in the wizard state. A failed
 * save makes the connection status visible and keeps the page open.
 */
using Finkit.ManicTime.Client.Views;
using Finkit.ManicTime.Common;
using Finkit.ManicTime.Common.Core;
using Finkit.ManicTime.Common.Localization;
using Finkit.ManicTime.Plugins;
using Finkit.ManicTime.Plugins.Activities;
using Finkit.ManicTime.Plugins.Groups;
using Finkit.ManicTime.Plugins.Timelines;
using Finkit.ManicTime.Shared;
using Finkit.ManicTime.Shared.AppSettings;
using Finkit.ManicTime.Shared.DayStartShift;
using Finkit.ManicTime.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ClientPlugins.Timelines.OutlookCalendar.Wizard
{
	public class AddOutlookCalendarSourceTimelineViewModel : WizardModel<TimelineEditorWizardState>
	{
		private readonly ITimelineFactory timelineFactory;

		private readonly ITimelineEntityFactory timelineEntityFactory;

		private readonly GlobalAppSettings _globalAppSettings;

		private string _updateInterval;

		private string _title;

		private List<OutlookCalendarModelItem> _outlookCalendars;

		private bool _connectionStatusVisible;

		private Exception _error;

		private bool _useCategories;

		public string UpdateInterval
		{
			get => _updateInterval;
			set
			{
				if (_updateInterval == value)
				{
					return;
				}
				_updateInterval = value;
				OnPropertyChanged("UpdateInterval");
			}
		}

		public string Title
		{
			get => _title;
			set
			{
				if (_title == value)
				{
					return;
				}
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		public List<OutlookCalendarModelItem> OutlookCalendars
		{
			get => _outlookCalendars;
			set
			{
				if (_outlookCalendars == value)
				{
					return;
				}
				_outlookCalendars = value;
				OnPropertyChanged("OutlookCalendars");
			}
		}

		public bool ConnectionStatusVisible
		{
			get => _connectionStatusVisible;
			set
			{
				if (_connectionStatusVisible != value)
				{
					_connectionStatusVisible = value;
					OnPropertyChanged("ConnectionStatusVisible");
				}
			}
		}

		public Exception Error
		{
			get => _error;
			set
			{
				if (_error != value)
				{
					_error = value;
					OnPropertyChanged("Error");
				}
			}
		}

		/// <summary>
		/// Computed from the list, so it raises no notification of its own; OnViewLoaded raises it
		/// after the list is replaced.
		/// </summary>
		public bool MultipleCalendars => OutlookCalendars != null && OutlookCalendars.Count > 1;

		public bool UseCategories
		{
			get => _useCategories;
			set
			{
				if (_useCategories != value)
				{
					_useCategories = value;
					OnPropertyChanged("UseCategories");
				}
			}
		}

		public AddOutlookCalendarSourceTimelineViewModel(ITimelineFactory timelineFactory, ITimelineEntityFactory timelineEntityFactory, GlobalAppSettings globalAppSettings)
		{
			this.timelineFactory = timelineFactory;
			this.timelineEntityFactory = timelineEntityFactory;
			_globalAppSettings = globalAppSettings;
			base.Name = Translation.Current["plugins.outlookcalendar.sourcename"];
			Title = Translation.Current["plugins.outlookcalendar.sourcename"];
			// 600 seconds is ten minutes, the same fallback TestSettings and SaveChanges use for
			// empty or unparsable text.
			UpdateInterval = "600";
			base.HelpTopic = WebTopics.HelpAddOutlookTimeline;
			UseCategories = true;
		}

		public override void OnViewLoaded(bool isReloaded)
		{
			base.OnViewLoaded(isReloaded);
			OutlookCalendars = (from x in OutlookCalendarImporter.GetAllCalendarFolders()
				select new OutlookCalendarModelItem
				{
					OutlookCalendarFolder = x
				}).ToList();
			// With only one folder there is no real choice, so it is ticked; MultipleCalendars is
			// then false.
			if (OutlookCalendars.Count() == 1)
			{
				OutlookCalendars[0].IsChecked = true;
			}
			if (base.State.EditedTimeline != null)
			{
				// Folders are matched by Id, not name. A timeline folder the importer no longer
				// returns has no item to tick, and SaveChanges keeps only checked items, so saving
				// drops it.
				OutlookCalendars.Where((OutlookCalendarModelItem c) => ((OutlookCalendarTimeline)base.State.EditedTimeline).OutlookCalendars.Any((OutlookCalendar calendar) => calendar.OutlookCalendarId == c.OutlookCalendarFolder.Id)).Each(delegate(OutlookCalendarModelItem y)
				{
					y.IsChecked = true;
				});
				Title = (string.IsNullOrEmpty(base.State.EditedTimeline.DisplayName) ? Translation.Current["plugins.outlookcalendar.oldname"] : base.State.EditedTimeline.DisplayName);
				// A ten-minute interval shows as "600". A fractional value such as 600.5 seconds
				// would fail int.TryParse in TestSettings and be reset to "600".
				UpdateInterval = base.State.EditedTimeline.UpdateInterval.TotalSeconds.ToString();
				UseCategories = ((OutlookCalendarTimeline)base.State.EditedTimeline).UseCategories;
			}
			OnPropertyChanged("MultipleCalendars");
		}

		public override Task<bool> CanMoveToNextPage()
		{
			// The pool task only waits; the check itself is marshalled back to the UI thread
			// because it reads and writes bound properties.
			return Task.Run(() => TestSettingsOnDispatcher());
		}

		/// <summary>
		/// An existing calendar keeps its stored color; a newly ticked one gets mid-grey (128, 128,
		/// 128). If the edited timeline lists the same Id twice, SingleOrDefault throws inside the
		/// query in SaveChanges, and that catch stores the error.
		/// </summary>
		private int GetColorByCalendarId(string outlookCalendarId)
		{
			if (base.State.EditedTimeline != null)
			{
				OutlookCalendar outlookCalendar = ((OutlookCalendarTimeline)base.State.EditedTimeline).OutlookCalendars.SingleOrDefault((OutlookCalendar calendar) => calendar.OutlookCalendarId == outlookCalendarId);
				if (outlookCalendar != null)
				{
					return outlookCalendar.Color;
				}
			}
			return ColorHelper.RgbValuesToColor(128, 128, 128);
		}

		private bool SaveChanges()
		{
			try
			{
				List<OutlookCalendar> selectedCalendars = (from x in OutlookCalendars
					where x.IsChecked
					select new OutlookCalendar
					{
						Name = x.OutlookCalendarFolder.Name,
						OutlookCalendarId = x.OutlookCalendarFolder.Id,
						Color = GetColorByCalendarId(x.OutlookCalendarFolder.Id)
					}).ToList();
				// When nothing is checked, the method returns false without setting Error, so
				// TestSettings shows only the connection status.
				if (selectedCalendars.Count() == 0)
				{
					return false;
				}
				OutlookCalendarTimeline outlookCalendarTimeline;
				if (base.State.EditedTimeline == null)
				{
					outlookCalendarTimeline = (OutlookCalendarTimeline)timelineFactory.Create("Outlook", "Outlook");
					outlookCalendarTimeline.SourceTypeName = "Outlook";
				}
				else
				{
					outlookCalendarTimeline = (OutlookCalendarTimeline)base.State.EditedTimeline;
				}
				outlookCalendarTimeline.DisplayName = (string.IsNullOrEmpty(Title) ? Translation.Current["plugins.outlookcalendar.newname"] : Title);
				// int.Parse can succeed here because TestSettings has already replaced invalid
				// text. A direct call with bad text throws, and the catch below stores the error.
				outlookCalendarTimeline.UpdateInterval = TimeSpan.FromSeconds(string.IsNullOrEmpty(UpdateInterval) ? 600 : int.Parse(UpdateInterval));
				outlookCalendarTimeline.OutlookCalendars = selectedCalendars;
				outlookCalendarTimeline.UseCategories = UseCategories;
				outlookCalendarTimeline.SourceAddress = "";
				Func<Group> createGroupFunc = () => timelineEntityFactory.Create<Group>(outlookCalendarTimeline);
				Func<Activity> createActivityFunc = () => timelineEntityFactory.Create<Activity>(outlookCalendarTimeline);
				// Fetching the events from today to tomorrow, shifted by the day start setting,
				// works as a trial import. If it throws, the timeline is never added or updated.
				DateTime today = Clock.Now().Date;
				DateTime tomorrow = Clock.Now().AddDays(1.0).Date;
				OutlookCalendarImporter.GetEvents(selectedCalendars, UseCategories, createGroupFunc, createActivityFunc, today, tomorrow, _globalAppSettings.GetSnapshot(null).GetDayStartShiftAsTimeSpan());
				if (base.State.EditedTimeline == null)
				{
					base.State.AddTimeline(outlookCalendarTimeline);
				}
				else
				{
					base.State.UpdateTimeline(outlookCalendarTimeline);
				}
				return true;
			}
			catch (Exception error)
			{
				// The error is kept for the view to show, and the method falls through to return
				// false.
				Error = error;
			}
			return false;
		}

		public override WizardModel<TimelineEditorWizardState> GetNextPage()
		{
			return null;
		}

		/// <summary>
		/// This is the wizard's only page, so GetNextPage returns null.
		/// </summary>
		public override bool IsLastPage => true;

		private bool TestSettingsOnDispatcher()
		{
			return Application.Current.Dispatcher.Invoke<bool>(TestSettings);
		}

		private bool TestSettings()
		{
			if (string.IsNullOrEmpty(UpdateInterval) || !int.TryParse(UpdateInterval, out var _))
			{
				UpdateInterval = "600";
			}
			if (SaveChanges())
			{
				return true;
			}
			// Any failure, including an empty selection, reveals the status so the user sees why
			// the page did not advance.
			ConnectionStatusVisible = true;
			return false;
		}
	}
}
