// Stand-in for the desktop host program's Office 365 sign-in and calendar services, which are not
// rebuilt here: no account can be signed in to, so refreshing a token always fails.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finkit.ManicTime.Plugins.Timelines;

namespace Finkit.ManicTime.Common.Servers.Repositories
{
    public interface IPE
    {
    }

    public class Office365Credentials
    {
        /// <summary>The global access token; null until one is known.</summary>
        public string i { get; set; }

        public void SetGlobalCredentialsFromTimelineOptions(Timeline timeline)
        {
            i = ((dynamic)timeline).AccessToken;
        }
    }

    public class Office365Authentication
    {
        public Task RefreshTokenSilentlyAsync()
        {
            return Task.Run(() => throw new InvalidOperationException("No Office 365 sign-in service in this stand-in."));
        }
    }

    public class Office365CalendarService
    {
        public Task<IEnumerable<object>> GetCalendarItems(DateTime from, DateTime to, string calendarId)
        {
            return Task.FromResult<IEnumerable<object>>(new object[0]);
        }
    }
}
