/*
 * Code-behind for the wizard page view; it only loads the XAML-defined content.
 */
namespace ClientPlugins.Timelines.ExchangeCalendar.Wizard
{
	public partial class AddExchangeCalendarSourceTimelineView : global::Finkit.ManicTime.Client.Main.Views.ViewControl
	{
		public AddExchangeCalendarSourceTimelineView()
		{
			InitializeComponent();
		}
	}
}
