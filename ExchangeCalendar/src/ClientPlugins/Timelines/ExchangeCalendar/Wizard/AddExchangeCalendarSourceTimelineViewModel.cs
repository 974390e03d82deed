/*
 * Drives the single wizard page that creates a new Exchange calendar timeline or edits an existing
 * one. TestConnection refreshes the Office 365 token silently and requests today's calendar items,
 * recording success in IsAuthSuccess and any failure in Error. When the wizard asks to move on,
 * validation runs on the UI dispatcher, repairs an unusable update interval, and saves the
 * timeline only if the last connection test succeeded. OnViewLoaded copies an edited timeline's
 * name, interval and stored token into the page and the shared credentials.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ClientPlugins.Timelines.ExchangeCalendar.LegacyApi;
using Finkit.ManicTime.Client.Main.Views;
using Finkit.ManicTime.Client.Views;
using Finkit.ManicTime.Common;
using Finkit.ManicTime.Common.Core;
using Finkit.ManicTime.Common.Localization;
using Finkit.ManicTime.Common.Servers.Repositories;
using Finkit.ManicTime.Plugins;
using Finkit.ManicTime.Plugins.Timelines;
using Finkit.ManicTime.Shared;
using Finkit.ManicTime.Shared.AppSettings;
using Finkit.ManicTime.Shared.Helpers;
using Finkit.ManicTime.Shared.Logging;

namespace ClientPlugins.Timelines.ExchangeCalendar.Wizard
{
	public partial class AddExchangeCalendarSourceTimelineViewModel : global::Finkit.ManicTime.Client.Views.WizardModel<TimelineEditorWizardState>
	{
		private readonly ITimelineFactory timelineFactory;

		private readonly ITimelineEntityFactory timelineEntityFactory;

		private readonly Office365Authentication authentication;

		private readonly Office365Credentials credentials;

		private readonly Office365CalendarService calendarService;

		private readonly IPE ipe;

		private readonly GlobalAppSettings globalAppSettings;

		private DelegateCommand testConnectionCommand;

		private string updateInterval;

		private string title;

		private bool connectionStatusVisible;

		/// <summary>
		/// Set only by TestConnection; SaveTimeline refuses to save while it is false, so a page
		/// that never passed a test cannot finish.
		/// </summary>
		private bool isAuthSuccess;

		private Exception error;

		public DelegateCommand TestConnectionCommand
		{
			get
			{
				return testConnectionCommand;
			}
			set
			{
				testConnectionCommand = value;
			}
		}

		public string UpdateInterval
		{
			get
			{
				return updateInterval;
			}
			set
			{
				// A change notification is raised only when the value actually differs, and the
				// same pattern holds for the setters below.
				if (updateInterval != value)
				{
					updateInterval = value;
					OnPropertyChanged(StringResources.GetString(28275));
				}
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if (title != value)
				{
					title = value;
					OnPropertyChanged(StringResources.GetString(28284));
				}
			}
		}

		public bool ConnectionStatusVisible
		{
			get
			{
				return connectionStatusVisible;
			}
			set
			{
				if (connectionStatusVisible != value)
				{
					connectionStatusVisible = value;
					OnPropertyChanged(StringResources.GetString(28262));
				}
			}
		}

		public bool IsAuthSuccess
		{
			get
			{
				return isAuthSuccess;
			}
			set
			{
				if (isAuthSuccess != value)
				{
					isAuthSuccess = value;
					OnPropertyChanged(StringResources.GetString(28254));
				}
			}
		}

		public Exception Error
		{
			get
			{
				return error;
			}
			set
			{
				if (error != value)
				{
					error = value;
					OnPropertyChanged(StringResources.GetString(28232));
				}
			}
		}

		public AddExchangeCalendarSourceTimelineViewModel(ITimelineFactory timelineFactory, ITimelineEntityFactory timelineEntityFactory, Office365Credentials credentials, Office365Authentication authentication, Office365CalendarService calendarService, IPE ipe, GlobalAppSettings globalAppSettings)
		{
			this.timelineFactory = timelineFactory;
			this.timelineEntityFactory = timelineEntityFactory;
			this.credentials = credentials;
			this.authentication = authentication;
			this.calendarService = calendarService;
			this.ipe = ipe;
			this.globalAppSettings = globalAppSettings;
			base.Name = Translation.Current[StringResources.GetString(28210)];
			Title = Translation.Current[StringResources.GetString(28210)];
			UpdateInterval = StringResources.GetString(28187);
			base.HelpTopic = WebTopics.HelpAddExchangeTimeline;
			IsAuthSuccess = false;
			TestConnectionCommand = new DelegateCommand(TestConnection)
			{
				CanExecute = true
			};
			// A test starts at construction only when the credentials already hold a value.
			// Because TestConnection is async void, the constructor returns before the test
			// finishes.
			if (this.credentials.i != null)
			{
				TestConnection();
			}
		}

		public override void OnViewLoaded(bool isReloaded)
		{
			base.OnViewLoaded(isReloaded);
			if (base.State.EditedTimeline != null)
			{
				Title = ((!string.IsNullOrEmpty(base.State.EditedTimeline.DisplayName)) ? base.State.EditedTimeline.DisplayName : Translation.Current[StringResources.GetString(28184)]);
				// The interval is stored as a TimeSpan but edited as a seconds string; for
				// example, five minutes gives TotalSeconds 300, shown as "300".
				UpdateInterval = base.State.EditedTimeline.UpdateInterval.TotalSeconds.ToString();
				// This cast throws if the edited timeline is not an ExchangeCalendarTimeline.
				ExchangeCalendarTimeline exchangeCalendarTimeline = (ExchangeCalendarTimeline)base.State.EditedTimeline;
				if (exchangeCalendarTimeline.AccessToken != null)
				{
					credentials.SetGlobalCredentialsFromTimelineOptions(exchangeCalendarTimeline);
				}
			}
		}

		/// <summary>
		/// Exceptions are caught inside, since an async void method has no task to carry them.
		/// After ConfigureAwait(false), the remaining lines and their property-change notifications
		/// may run on a pool thread.
		/// </summary>
		private async void TestConnection()
		{
			Error = null;
			ConnectionStatusVisible = false;
			try
			{
				await authentication.RefreshTokenSilentlyAsync().ConfigureAwait(false);
				// Start and end are both today's midnight and the result is discarded; the call
				// only proves the refreshed token is accepted.
				await calendarService.GetCalendarItems(Clock.Now().Date, Clock.Now().Date, null);
				IsAuthSuccess = true;
			}
			catch (Exception ex)
			{
				Error = ex;
				ConnectionStatusVisible = true;
				IsAuthSuccess = false;
				ApplicationLog.WriteError(ex);
			}
		}

		/// <summary>
		/// Validation starts on a pool thread, which then waits synchronously while the UI
		/// dispatcher runs Validate.
		/// </summary>
		public override Task<bool> CanMoveToNextPage()
		{
			return Task.Run(ValidateOnDispatcher);
		}

		/// <summary>
		/// An edited timeline keeps its color, while a new one gets a fixed RGB color built from
		/// three embedded byte values.
		/// </summary>
		private int GetColor()
		{
			if (base.State.EditedTimeline != null)
			{
				return ((ExchangeCalendarTimeline)base.State.EditedTimeline).Color;
			}
			return ColorHelper.RgbValuesToColor((byte)EmbeddedData.GetInt(9), (byte)EmbeddedData.GetInt(10), (byte)EmbeddedData.GetInt(11));
		}

		/// <summary>
		/// This wizard has only one page, so there is no next page and this page reports itself as
		/// last.
		/// </summary>
		public override WizardModel<TimelineEditorWizardState> GetNextPage()
		{
			return null;
		}

		public override bool IsLastPage => true;

		/// <summary>
		/// Returns false without changing state when the last test failed. Any exception from
		/// creating, parsing or adding the timeline is stored in Error and also returns false.
		/// </summary>
		private bool SaveTimeline()
		{
			if (!IsAuthSuccess)
			{
				return false;
			}
			try
			{
				ExchangeCalendarTimeline exchangeCalendarTimeline;
				if (base.State.EditedTimeline == null)
				{
					exchangeCalendarTimeline = (ExchangeCalendarTimeline)timelineFactory.Create("Exchange", "Exchange");
					exchangeCalendarTimeline.SourceTypeName = "Exchange";
				}
				else
				{
					exchangeCalendarTimeline = (ExchangeCalendarTimeline)base.State.EditedTimeline;
				}
				// An empty title falls back to the page name.
				exchangeCalendarTimeline.DisplayName = (string.IsNullOrEmpty(Title) ? base.Name : Title);
				// Validate replaces an empty or non-integer interval before this runs; a parse
				// failure that still occurs lands in the catch below.
				exchangeCalendarTimeline.UpdateInterval = TimeSpan.FromSeconds(int.Parse(UpdateInterval));
				exchangeCalendarTimeline.Color = GetColor();
				// The token held by the shared credentials at save time is copied into the
				// timeline.
				exchangeCalendarTimeline.AccessToken = credentials.i;
				if (base.State.EditedTimeline == null)
				{
					base.State.AddTimeline(exchangeCalendarTimeline);
				}
				else
				{
					base.State.UpdateTimeline(exchangeCalendarTimeline);
				}
				return true;
			}
			catch (Exception ex)
			{
				Error = ex;
				return false;
			}
		}

		private bool ValidateOnDispatcher()
		{
			return Application.Current.Dispatcher.Invoke(Validate);
		}

		private bool Validate()
		{
			// The parsed number is discarded, because only whether the text parses as an int
			// matters here.
			if (string.IsNullOrEmpty(UpdateInterval) || !int.TryParse(UpdateInterval, out var _))
			{
				UpdateInterval = StringResources.GetString(28572);
			}
			if (SaveTimeline())
			{
				return true;
			}
			// The status panel shows whichever Error was last stored, either by the connection
			// test or by a failed save.
			ConnectionStatusVisible = true;
			return false;
		}
	}
}
