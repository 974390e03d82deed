using Finkit.ManicTime.Plugins.Timelines;

namespace ClientPlugins.Timelines.ExchangeCalendar
{
	/// <summary>
	/// The timeline the Exchange calendar page adds or edits.
	/// </summary>
	public class ExchangeCalendarTimeline : Timeline
	{
		public string AccessToken { get; set; }

		public int Color { get; set; }
	}
}
